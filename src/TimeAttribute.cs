using System;

/// <summary>
/// Editor display of a seconds field as a time, under the given label.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TimeAttribute : Attribute
{
    public readonly string Label;

    public TimeAttribute(string label)
    {
        Label = label;
    }
}
