/// <summary>
/// Tutorial trigger kinds: Climb, PetSkill and ChangePet.
/// </summary>
public enum TriggerTeachEnum { Climb, PetSkill, ChangePet }
