/// <summary>
/// A ValueController of long for the given key, passing 0 and null to the base, converting through
/// long.ToString and long.TryParse.
/// </summary>
public class LongController : ValueController<long>
{
    public LongController(string key) : base(key, 0, null)
    {
    }

    protected override string Format(long value)
    {
        return value.ToString();
    }

    protected override bool TryParse(string text, out long value)
    {
        return long.TryParse(text, out value);
    }
}
