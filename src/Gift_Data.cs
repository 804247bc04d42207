/// <summary>
/// One gift row whose awards are a single string, keyed by int in ConfigData.
/// </summary>
public class Gift_Data
{
    public string awards;
}
