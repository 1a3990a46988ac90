/*
 * Groups several property controllers so they act as one: each operation is forwarded to every
 * child in constructor order, and boolean results are OR-ed across the children. An optional
 * SyncFunc replaces the per-child loop in SyncCloud, so the owner can reconcile the whole group as
 * a unit.
 */
using System;
using System.Text;

public class CompositeController : PropertyController
{
    PropertyController[] _propertyControllers;
    Func<bool> _syncFunc;
    int _length;

    public CompositeController(params PropertyController[] propertyControllers)
    {
        _propertyControllers = propertyControllers;
        _length = _propertyControllers.Length;
    }

    public Func<bool> SyncFunc
    {
        get { return _syncFunc; }
        set { _syncFunc = value; }
    }

    public override void SetDefault()
    {
        for (int i=0; i<_length; i+=1)
        {
            _propertyControllers[i].SetDefault();
        }
    }

    public override void ReadCloud()
    {
        for (int i=0; i<_length; i+=1)
        {
            _propertyControllers[i].ReadCloud();
        }
    }
    
    public override void WriteCloud()
    {
        for (int i=0; i<_length; i+=1)
        {
            _propertyControllers[i].WriteCloud();
        }
    }

    /// <summary>
    /// Every child is called even after one reports a change, so all children get written; the
    /// result is true if any of them changed.
    /// </summary>
    public override bool WriteCloudIfChanged()
    {
        bool changed = false;
        for (int i=0; i<_length; i+=1)
        {
            if (_propertyControllers[i].WriteCloudIfChanged())
            {
                changed = true;
            }
        }

        return changed;
    }

    public override bool SyncCloud()
    {
        bool changed = false;
		// A set SyncFunc fully replaces child syncing, and the children's own SyncCloud is then
		// not called.
		if (_syncFunc != null)
        {
			changed = _syncFunc();
		}
        else
        {
	        for (int i=0; i<_length; i+=1)
	        {
	            if (_propertyControllers[i].SyncCloud())
	            {
	                changed = true;
	            }
	        }
        }
        
        return changed;
    }
    
    /// <summary>
    /// Expects at least one child, since index 0 is read before the loop; two children serializing
    /// to x and y give x,y.
    /// </summary>
    public override string Serialize()
    {
        var stringBuilder = new StringBuilder(_propertyControllers[0].Serialize());
        for (int i=1; i<_length; i+=1)
        {
            stringBuilder.AppendFormat(",{0}", _propertyControllers[i].Serialize());
        }

        return stringBuilder.ToString();
    }
    
    public override void Deserialize(KeyValueList keyValues)
    {
        for (int i=0; i<_length; i+=1)
        {
            _propertyControllers[i].Deserialize(keyValues);
        }
    }
}
