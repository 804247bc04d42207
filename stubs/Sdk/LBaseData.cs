// Stand-in for the publisher SDK's server parameters (LBaseData) and channel flags (LChannelID): defaults unless a test overrides.
using System.Collections.Generic;

public static class LBaseData
{
    public static Dictionary<string, string> Overrides = new Dictionary<string, string>();

    public static bool GetServerParamB(string key, bool def)
    {
        return Overrides.TryGetValue(key, out var s) && bool.TryParse(s, out var b) ? b : def;
    }

    public static string GetServerParamS(string key, string def)
    {
        return Overrides.TryGetValue(key, out var s) ? s : def;
    }
}

public static class LChannelID
{
    public static bool IsCU, IsOperators;
}
