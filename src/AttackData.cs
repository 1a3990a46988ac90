using System;
using UnityEngine;

/// <summary>
/// Timing of one melee hit: its bullet fires at BulletTime and the next action may start at
/// ReadyTime.
/// </summary>
[Serializable]
public class AttackData
{
    [SerializeField] private float _readyTime;
    [SerializeField] private float _bulletTime;
    [SerializeField] private SoundID _sound;

    public float ReadyTime { get { return _readyTime; } }
    public float BulletTime { get { return _bulletTime; } }
    public SoundID Sound { get { return _sound; } }
}
