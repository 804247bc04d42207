/// <summary>
/// Percent bonuses of one HallowData row, filled from JSON by field name.
/// </summary>
public class HallowData
{
    public float atkAddPercent;
    public float critDamageAddPercent;
    public float critRateAddPercent;
    public float dodgeRateAddPercent;
}
