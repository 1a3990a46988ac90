using System;

/// <summary>
/// Shows the field in the editor only while the named bool field is true.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ConditionalShowAttribute : Attribute
{
    public readonly string FieldName;

    public ConditionalShowAttribute(string fieldName)
    {
        FieldName = fieldName;
    }
}
