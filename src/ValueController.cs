using System;
using System.Collections.Generic;

/// <summary>
/// A field holding one value, kept in the cloud and in the save as text. Subclasses give the
/// text form of their type.
/// </summary>
public abstract class ValueController<T> : PropertyController
{
    T _value;
    T _defaultValue;
    Func<T, T, T> _syncFunc;

    protected ValueController(string key, T defaultValue, Func<T, T, T> syncFunc) : base(key)
    {
        _value = defaultValue;
        _defaultValue = defaultValue;
        _syncFunc = syncFunc;
    }

    public T Value
    {
        get { return _value; }
        set
        {
            if (!EqualityComparer<T>.Default.Equals(_value, value))
            {
                _value = value;
                Dirty = true;
            }
        }
    }

    public T CloudValue
    {
        get { return ReadCloudValue(); }
    }

    /// <summary>
    /// Merge rule given the local and cloud values; without one, the side with the newer data
    /// version wins.
    /// </summary>
    public Func<T, T, T> SyncFunc
    {
        get { return _syncFunc; }
        set { _syncFunc = value; }
    }

    /// <summary>
    /// Replaces the default with one known only once the configs are loaded.
    /// </summary>
    public void Construct(T defaultValue)
    {
        _defaultValue = defaultValue;
        _value = defaultValue;
    }

    protected abstract string Format(T value);

    protected abstract bool TryParse(string text, out T value);

    protected T ParseOrDefault(string text)
    {
        T value;
        return text != null && TryParse(text, out value) ? value : _defaultValue;
    }

    protected virtual T ReadCloudValue()
    {
        return ParseOrDefault(CloudHelper.GetString(_key, null));
    }

    protected virtual void WriteCloudValue(T value)
    {
        CloudHelper.SetString(_key, Format(value));
    }

    public override void SetDefault()
    {
        Value = _defaultValue;
    }

    public override void ReadCloud()
    {
        Value = CloudValue;
    }

    public override void WriteCloud()
    {
        WriteCloudValue(_value);
    }

    public override bool WriteCloudIfChanged()
    {
        if (CloudHelper.HasKey(_key) && EqualityComparer<T>.Default.Equals(CloudValue, _value))
        {
            return false;
        }

        WriteCloud();
        return true;
    }

    /// <summary>
    /// A key the cloud does not hold yet takes the local value as it is.
    /// </summary>
    public override bool SyncCloud()
    {
        if (!CloudHelper.HasKey(_key))
        {
            WriteCloud();
            return false;
        }

        T cloudValue = CloudValue;
        T merged = _syncFunc != null ? _syncFunc(_value, cloudValue) : GameData.SyncLatest(_value, cloudValue);
        bool changed = !EqualityComparer<T>.Default.Equals(merged, _value);
        Value = merged;
        if (!EqualityComparer<T>.Default.Equals(merged, cloudValue))
        {
            WriteCloud();
        }

        return changed;
    }

    public override string Serialize()
    {
        return string.Format("{0}:{1}", _key, Format(_value));
    }

    public override void Deserialize(KeyValueList keyValues)
    {
        Value = ParseOrDefault(keyValues.GetString(_key, null));
    }
}
