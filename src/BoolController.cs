/*
 * Format writes "1" or "0", and TryParse accepts only those two texts; anything else, even "true",
 * fails with value set to false.
 */
using System;

/// <summary>
/// A flag kept as "1" or "0".
/// </summary>
public class BoolController : ValueController<bool>
{
    public BoolController(string key, bool defaultValue, Func<bool, bool, bool> syncFunc = null) : base(key, defaultValue, syncFunc)
    {
    }

    protected override string Format(bool value)
    {
        return value ? "1" : "0";
    }

    protected override bool TryParse(string text, out bool value)
    {
        value = text == "1";
        return value || text == "0";
    }
}
