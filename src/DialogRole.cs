/// <summary>
/// Three speaker kinds with default values: Hero 0, Pet 1, Enemy 2.
/// </summary>
public enum DialogRole { Hero, Pet, Enemy }
