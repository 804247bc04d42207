/// <summary>
/// Layer numbers for player (8), pet (9) and shield (10) objects.
/// </summary>
public static class ConstData
{
    public const int PlayerLayer = 8;
    public const int PetLayer = 9;
    public const int ShieldLayer = 10;
}
