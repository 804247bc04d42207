/*
 * Attribute for fields, taking an enum field's name, a match flag and enum values.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class VisibilityWithEnumAttribute : Attribute
{
    public VisibilityWithEnumAttribute(string enumFieldName, bool showWhenMatch, params int[] enumValues)
    {
    }
}
