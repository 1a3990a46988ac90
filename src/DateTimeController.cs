/*
 * Holds an optional date-time under one key and marks the shared Dirty flag only on real changes.
 * It moves the value to and from the cloud store and a key:value text form, where an empty value
 * stands for null.
 */
using System;

public class DateTimeController : PropertyController
{
    Nullable<DateTime> _dateTime;
    
    public DateTimeController(string key) : base(key)
    {
    }

    public Nullable<DateTime> Value
    {
        get { return _dateTime; }
        set 
        {
            // Null to null and equal times leave Dirty untouched; CompareTo here compares the two
            // DateTime values by ticks.
            if (_dateTime != null)
            {
                if (value != null)
                {
                    if (((DateTime)_dateTime).CompareTo((DateTime)value) != 0)
                    {
                        _dateTime = value;
                        Dirty = true;
                    }
                }
                else
                {
                    _dateTime = null;
                    Dirty = true;
                }
            }
            else if (value != null)
            {
                _dateTime = value;
                Dirty = true;
            }
        }
    }
    
    public override void SetDefault()
    {
        Value = null;
    }

    public override void ReadCloud()
    {
        Value = CloudHelper.GetDateTime(_key);
    }
    
    public override void WriteCloud()
    {
        CloudHelper.SetDateTime(_key, _dateTime);
    }

    /// <summary>
    /// Compares the saved-string form with the cloud string and writes only on a difference; a null
    /// value removes the cloud key when that key holds a non-empty string.
    /// </summary>
    public override bool WriteCloudIfChanged()
    {
        if (_dateTime != null)
        {
            string s = ((DateTime)_dateTime).ToSaveString();
            string cloudValue = CloudHelper.GetString(_key, null);
            if (!s.IsEqualTo(cloudValue))
            {
                CloudHelper.SetString(_key, s);
                return true;
            }
        }
        else
        {
            string cloudValue = CloudHelper.GetString(_key, null);
            if (!string.IsNullOrEmpty(cloudValue))
            {
                CloudHelper.RemoveKey(_key);
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Always reports no change; a composite SyncFunc that calls ReadCloud or WriteCloud on its
    /// group is how this value moves during sync.
    /// </summary>
    public override bool SyncCloud()
    {
        return false;
    }
    
    public override string Serialize()
    {
        return string.Format("{0}:{1}", _key, _dateTime != null ? ((DateTime)_dateTime).ToSaveString() : string.Empty);
    }
    
    public override void Deserialize(KeyValueList keyValues)
    {
        string dateTimeString = keyValues.GetString(_key, string.Empty);
        if (string.IsNullOrEmpty(dateTimeString))
        {
            Value = null;
        }
        else
        {
            Value = dateTimeString.ToDateTime();
        }
    }
}
