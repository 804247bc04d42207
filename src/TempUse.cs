/// <summary>
/// Index and item id handed to the buy pop-up, such as a pet index with its fragment item.
/// </summary>
public class TempUse
{
    public int curSelect;
    public ItemIdEnum itemIdEnum;
}
