using System;

/// <summary>
/// A text field; the mission, selected-index and checkpoint records it holds are bracketed, so
/// KeyValueList keeps their commas inside the value.
/// </summary>
public class StringController : ValueController<string>
{
    public StringController(string key) : base(key, string.Empty, null)
    {
    }

    public StringController(string key, string defaultValue, Func<string, string, string> syncFunc) : base(key, defaultValue, syncFunc)
    {
    }

    protected override string Format(string value)
    {
        return value;
    }

    protected override bool TryParse(string text, out string value)
    {
        value = text;
        return true;
    }
}
