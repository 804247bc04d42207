/// <summary>
/// One hero level row; RoleLevelUp charges costCrystal if set, else costDaimond, else costCoin, and
/// stops at levelLimit.
/// </summary>
public class Hero_Data
{
    public string name;
    public int levelLimit;
    public int stars;
    public int atk;
    public int life;
    public float critRate;
    public float critDamage;
    public float dodgeRate;
    public int costCoin;
    public int costCrystal;
    public int costDaimond;
}
