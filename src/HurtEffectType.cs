/// <summary>
/// Two hit effects: Normal 0 and Crit 1.
/// </summary>
public enum HurtEffectType
{
    Normal, Crit
}
