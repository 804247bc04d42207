/// <summary>
/// An item id paired with a count, marked Serializable so Unity can store it in component fields.
/// </summary>
[System.Serializable]
public class itemGet
{
    public ItemIdEnum itemEnum;
    public int cnt;
}
