using System;

/// <summary>
/// Editor label for the elements of an array field, e.g. [Element("Coin")].
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ElementAttribute : Attribute
{
    public readonly string Name;

    public ElementAttribute(string name)
    {
        Name = name;
    }
}
