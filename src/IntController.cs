/*
 * Saves an int as its decimal text through ValueController.
 */
using System;

public class IntController : ValueController<int>
{
    public IntController(string key, int defaultValue = 0, Func<int, int, int> syncFunc = null) : base(key, defaultValue, syncFunc)
    {
    }

    protected override string Format(int value)
    {
        return value.ToString();
    }

    /// <summary>
    /// Text that is not a valid int returns false instead of throwing.
    /// </summary>
    protected override bool TryParse(string text, out int value)
    {
        return int.TryParse(text, out value);
    }
}
