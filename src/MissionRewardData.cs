/*
 * Serialized reward settings for one mission level: keys, coins and a gem amount tied to
 * finishing. The values are set in Unity's inspector and are read-only in code.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionRewardData
{
    [SerializeField]
    private int _key;
    [SerializeField]
    private int _coin;
    [SerializeField]
    private int _gemToFinish;

    public int Key
    {
        get
        {
            return _key;
        }
    }

    public int Coin
    {
        get
        {
            return _coin;
        }
    }

    public int GemToFinish
    {
        get
        {
            return _gemToFinish;
        }
    }
}
