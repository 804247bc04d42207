/// <summary>
/// One pet config row for one level: name, combat stats, star stage, level cap, and upgrade costs
/// in coins, diamonds or fragments.
/// </summary>
public class Pet_Data
{
    public string name;
    public int levelLimit;
    public int stars;
    public int atk;
    public int life;
    public float critRate;
    public float critDamage;
    public int petBasic;
    public int costCoin;
    public int costDiamond;
    public int costFragment;
}
