using System;

/// <summary>
/// Draws an editor button of the given width that calls the named method.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class InspectorButtonAttribute : Attribute
{
    public readonly string MethodName;
    public readonly float Width;

    public InspectorButtonAttribute(string methodName, float width)
    {
        MethodName = methodName;
        Width = width;
    }
}
