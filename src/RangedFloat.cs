using System;

/// <summary>
/// A float range set in the inspector (MinMaxRange gives its slider bounds).
/// </summary>
[Serializable]
public struct RangedFloat
{
    public float minValue;
    public float maxValue;

    /// <summary>
    /// A new random value between minValue and maxValue on every read.
    /// </summary>
    public float Random
    {
        get { return UnityEngine.Random.Range(minValue, maxValue); }
    }
}
