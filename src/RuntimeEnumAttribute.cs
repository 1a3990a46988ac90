using System;

/// <summary>
/// Editor drop-down for a field whose choices come from the named method of the same class.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class RuntimeEnumAttribute : Attribute
{
    public readonly string MethodName;

    public RuntimeEnumAttribute(string methodName)
    {
        MethodName = methodName;
    }
}
