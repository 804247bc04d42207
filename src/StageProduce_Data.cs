/// <summary>
/// Config data row holding one string field, produces2.
/// </summary>
public class StageProduce_Data
{
    public string produces2;
}
