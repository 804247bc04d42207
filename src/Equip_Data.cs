/// <summary>
/// Stat bonuses of one row of ConfigData's equip tables, filled from JSON by field name.
/// </summary>
public class Equip_Data
{
    public int atkAdd;
    public int lifeAdd;
    public float critRateAdd;
    public float critDamageAdd;
    public float dodgeRateAdd;
}
