/// <summary>
/// Plain holder of the current screen type and three flags, created anew at boot.
/// </summary>
public class Version
{
    public EnumUIType curUIType;
    public bool hadPassMain;
    public bool hadFinishComeIn;
    public bool IsApply;
}
