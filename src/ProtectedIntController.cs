/*
 * Stores an int as two encoded copies. The primary copy lives under _key with _digits through the
 * base Format and TryParse, and a second copy lives under _key2 with _digits2. Both are written to
 * the cloud and into the saved text. Reading from either the cloud or the saved text decodes both
 * copies and keeps the smaller, so raising one copy alone does not raise the value.
 */
using System.Text;

/// <summary>
/// An int stored twice, under two keys, each written with its own digit-to-letter table. Copies
/// that disagree after an edit by hand give the smaller of the two.
/// </summary>
public class ProtectedIntController : ValueController<int>
{
    string _key2;
    char[] _digits;
    char[] _digits2;

    /// <summary>
    /// Encode indexes each table by digit value and TryDecode takes the first IndexOf match, so
    /// each table needs ten entries with no character repeated.
    /// </summary>
    public ProtectedIntController(string key, string key2, char[] digits, char[] digits2) : base(key, 0, null)
    {
        _key2 = key2;
        _digits = digits;
        _digits2 = digits2;
    }

    static string Encode(int value, char[] digits)
    {
        var stringBuilder = new StringBuilder();
        foreach (char c in value.ToString())
        {
            // Only the minus sign passes through unchanged. For example, -12 becomes '-' followed
            // by digits[1] and digits[2].
            stringBuilder.Append(char.IsDigit(c) ? digits[c - '0'] : c);
        }

        return stringBuilder.ToString();
    }

    static bool TryDecode(string text, char[] digits, out int value)
    {
        value = 0;
        if (text == null)
        {
            return false;
        }

        var stringBuilder = new StringBuilder();
        foreach (char c in text)
        {
            int digit = System.Array.IndexOf(digits, c);
            // Any character that is neither in the table nor '-' fails the whole decode rather
            // than being skipped.
            if (digit < 0 && c != '-')
            {
                return false;
            }
            stringBuilder.Append(digit >= 0 ? (char)('0' + digit) : c);
        }

        return int.TryParse(stringBuilder.ToString(), out value);
    }

    int Decode(string text, string text2)
    {
        // A second copy that is missing or does not decode falls back to the same default as
        // ParseOrDefault(null). The smaller value then wins: copies of 40 and 90 give 40.
        int value = ParseOrDefault(text);
        int value2;
        if (!TryDecode(text2, _digits2, out value2))
        {
            value2 = ParseOrDefault(null);
        }

        return value < value2 ? value : value2;
    }

    protected override string Format(int value)
    {
        return Encode(value, _digits);
    }

    protected override bool TryParse(string text, out int value)
    {
        return TryDecode(text, _digits, out value);
    }

    protected override int ReadCloudValue()
    {
        return Decode(CloudHelper.GetString(_key, null), CloudHelper.GetString(_key2, null));
    }

    protected override void WriteCloudValue(int value)
    {
        base.WriteCloudValue(value);
        CloudHelper.SetString(_key2, Encode(value, _digits2));
    }

    public override string Serialize()
    {
        // Appends ",key2:encoded" after the base "key:value" text, so Deserialize finds both
        // copies in the same KeyValueList.
        return string.Format("{0},{1}:{2}", base.Serialize(), _key2, Encode(Value, _digits2));
    }

    public override void Deserialize(KeyValueList keyValues)
    {
        Value = Decode(keyValues.GetString(_key, null), keyValues.GetString(_key2, null));
    }
}
