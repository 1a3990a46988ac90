/*
 * Serializable per-bullet settings: a damage multiplier and a knockback force.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletData {

    [SerializeField]
    float _damageFactor = 1f;
    [SerializeField]
    int _force = 1;

    public float DamageFactor
    {
        get { return _damageFactor; }
    }

    public int Force
    {
        get { return _force; }
    }

    /// <summary>
    /// The product is truncated toward zero: base 7 with factor 1.5 gives 10, not 11.
    /// </summary>
    public int GetDamage(int baseDamage)
    {
        return (int)(baseDamage * _damageFactor);
    }
}
