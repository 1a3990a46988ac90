/*
 * Tells whether the player owns any booster by reading the saved total for each Booster value from
 * 0 up to NumBooster minus one.
 */
using System;
using UnityEngine;

public static class BoosterHelper
{
    private static int _numBooster = -1;
    public static int NumBooster
    {
        get
        {
            if (_numBooster < 0)
            {
                // Computed once and cached, with -1 meaning not yet computed; it is one less than
                // the enum's value count, so HasBooster skips the last index.
                _numBooster = Enum.GetValues(typeof(Booster)).Length - 1;
            }
            return _numBooster;
        }
    }

    /// <summary>
    /// Whether any booster is owned.
    /// </summary>
    public static bool HasBooster
    {
        get
        {
            for (int i = 0; i < NumBooster; i++)
            {
                if (GamePrefs.GetTotalBooster((Booster)i) > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
