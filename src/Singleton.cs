/// <summary>
/// Creates one T with new T() on the first read of mInstance; the setter can replace it.
/// </summary>
public class Singleton<T> where T : class, new()
{
    static T instance;

    public static T mInstance
    {
        get { return instance ?? (instance = new T()); }
        set { instance = value; }
    }
}
