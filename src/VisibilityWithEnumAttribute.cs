using System;

[AttributeUsage(AttributeTargets.Field)]
public class VisibilityWithEnumAttribute : Attribute
{
    public readonly string enumFieldName;
    public readonly bool showWhenMatch;
    public readonly int[] enumValues;

    public VisibilityWithEnumAttribute(string enumFieldName, bool showWhenMatch, params int[] enumValues)
    {
        this.enumFieldName = enumFieldName;
        this.showWhenMatch = showWhenMatch;
        this.enumValues = enumValues;
    }
}
