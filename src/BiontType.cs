/// <summary>
/// Three members with default values: Player 0, Pet 1 and Enemy 2.
/// </summary>
public enum BiontType
{
    Player, Pet, Enemy
}
