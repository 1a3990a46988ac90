using System.Collections.Generic;

/// <summary>
/// A fixed-length int array kept as one value "[v0,v1,...]"; entries missing from the text keep
/// the default. The side with the newer data version wins a merge as a whole.
/// </summary>
public class IntArrayController : PropertyController
{
    int[] _values;
    int _defaultValue;

    public IntArrayController(string key, int length, int defaultValue) : base(key)
    {
        _values = new int[length];
        _defaultValue = defaultValue;
        Fill(_values, null);
    }

    public int GetValue(int index)
    {
        return _values[index];
    }

    public void SetValue(int index, int value)
    {
        if (_values[index] != value)
        {
            _values[index] = value;
            Dirty = true;
        }
    }

    /// <summary>
    /// Fills the array from the text, or with the default where the text has no entry.
    /// </summary>
    void Fill(int[] values, string text)
    {
        var list = new List<int>();
        JsonHelper.Deserialize(text, list);
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = i < list.Count ? list[i] : _defaultValue;
        }
    }

    void SetValues(int[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            SetValue(i, values[i]);
        }
    }

    string Format()
    {
        return JsonHelper.Serialize(new List<int>(_values));
    }

    int[] CloudValues
    {
        get
        {
            var values = new int[_values.Length];
            Fill(values, CloudHelper.GetString(_key, null));
            return values;
        }
    }

    public override void SetDefault()
    {
        var values = new int[_values.Length];
        Fill(values, null);
        SetValues(values);
    }

    public override void ReadCloud()
    {
        SetValues(CloudValues);
    }

    public override void WriteCloud()
    {
        CloudHelper.SetString(_key, Format());
    }

    public override bool WriteCloudIfChanged()
    {
        if (Format() == CloudHelper.GetString(_key, null))
        {
            return false;
        }

        WriteCloud();
        return true;
    }

    public override bool SyncCloud()
    {
        if (!CloudHelper.HasKey(_key) || GameData.LocalLatest)
        {
            WriteCloudIfChanged();
            return false;
        }

        string before = Format();
        ReadCloud();
        return Format() != before;
    }

    public override string Serialize()
    {
        return string.Format("{0}:{1}", _key, Format());
    }

    public override void Deserialize(KeyValueList keyValues)
    {
        var values = new int[_values.Length];
        Fill(values, keyValues.GetString(_key, null));
        SetValues(values);
    }
}
