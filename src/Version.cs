public class Version
{
    public EnumUIType curUIType;
    public bool hadPassMain;
    public bool hadFilishComein;
    public bool IsApply;
}
