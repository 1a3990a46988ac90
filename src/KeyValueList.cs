using System.Collections.Generic;

/// <summary>
/// Key-value pairs parsed from the bracket format "[key:value,key:value]". A value may itself
/// hold a bracketed list such as "[id:1,a:2]" or "[1,2,3]": commas inside brackets do not split.
/// </summary>
public class KeyValueList
{
    Dictionary<string, string> _values = new Dictionary<string, string>();

    public KeyValueList(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        int start = 0;
        int end = text.Length;
        if (text[0] == '[' && text[end - 1] == ']')
        {
            start = 1;
            end -= 1;
        }

        int depth = 0;
        int itemStart = start;
        for (int i = start; i <= end; i++)
        {
            char c = i < end ? text[i] : ',';
            if (c == '[' || c == '{')
            {
                depth++;
            }
            else if (c == ']' || c == '}')
            {
                depth--;
            }
            else if (c == ',' && depth <= 0)
            {
                Add(text.Substring(itemStart, i - itemStart));
                itemStart = i + 1;
            }
        }
    }

    /// <summary>
    /// Splits at the first colon, since keys never hold one but values (times, lists) may.
    /// </summary>
    void Add(string item)
    {
        int colon = item.IndexOf(':');
        if (colon > 0)
        {
            _values[item.Substring(0, colon)] = item.Substring(colon + 1);
        }
    }

    public string GetString(string key, string defaultValue)
    {
        string value;
        return _values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public int GetInt(string key, int defaultValue)
    {
        int value;
        return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
    }

    public long GetLong(string key, long defaultValue)
    {
        long value;
        return long.TryParse(GetString(key, null), out value) ? value : defaultValue;
    }
}
