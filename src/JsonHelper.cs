using System.Collections.Generic;
using System.Text;

/// <summary>
/// Reads and writes the project's bracket format: "[key:value,...]" records and "[1,2,3]" int lists.
/// </summary>
public static class JsonHelper
{
    public static KeyValueList GetKeyValues(string json)
    {
        return new KeyValueList(json);
    }

    public static int GetInt(string json, string key)
    {
        return GetKeyValues(json).GetInt(key, 0);
    }

    public static string Serialize(List<int> values)
    {
        var stringBuilder = new StringBuilder("[");
        for (int i = 0; i < values.Count; i++)
        {
            if (i > 0)
            {
                stringBuilder.Append(",");
            }
            stringBuilder.Append(values[i]);
        }

        stringBuilder.Append("]");
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Replaces the list's contents with the numbers in the text; an empty text gives an empty list.
    /// </summary>
    public static void Deserialize(string json, List<int> values)
    {
        values.Clear();
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        string[] items = json.Trim('[', ']').Split(',');
        for (int i = 0; i < items.Length; i++)
        {
            int value;
            if (int.TryParse(items[i], out value))
            {
                values.Add(value);
            }
        }
    }
}
