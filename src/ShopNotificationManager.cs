/*
 * Keeps shop notification counts in three tiers. Update recomputes all of them and broadcasts
 * ShopNotificationUpdated, which ShopButton reacts to. Low counts a ready daily reward and a
 * negative offer state, so it ranges from 0 to 2. Normal counts skills above level 0 that are not
 * marked upgradeable-notified. High counts skills whose unlock has not been shown.
 */
using System;
using UnityEngine;

public static class ShopNotificationManager
{
    private static int _numNotificationNormal;
    private static int _numNotificationHigh;
    private static int _numNotificationLow = 0;

    public static int NumNotificationLow { get { return _numNotificationLow; } }

    public static int NumNotificationNormal { get { return _numNotificationNormal; } }

    public static int NumNotificationHigh { get { return _numNotificationHigh; } }

    public static void Update()
    {
        _numNotificationLow = CheckNotificationLow();
        _numNotificationHigh = CheckNotificationHigh();
        _numNotificationNormal = CheckNotificationNormal();

        Messenger.Broadcast(EventID.ShopNotificationUpdated);
    }


    public static int CheckNotificationLow()
    {
        int numNotification = 0;

        TimeSpan rewardTime;

        if (GamePrefs.DailyRewardTime != null)
        {
            rewardTime = DateTime.Now.Subtract(GamePrefs.DailyRewardTime.Value);
        }
        else
        {
            // If no reward has been claimed, the elapsed time is taken as Configs.DailyRewardTime
            // seconds.
            rewardTime = TimeSpan.FromSeconds(Configs.DailyRewardTime);
        }

        TimeSpan endCounterTime = TimeSpan.FromSeconds(SingletonScriptableObject<ShopConfig>.Instance.MiscConfig.DailyRewardSec).Subtract(rewardTime);
        // Rounding to whole seconds counts a reward 0.4 s away as ready: 86400 minus 86399.6 gives
        // 0.4, which rounds to 0.
        endCounterTime = TimeSpan.FromSeconds(Mathf.Round((float)endCounterTime.TotalSeconds));

        if (endCounterTime.TotalSeconds <= 0)
            numNotification++;

        if (GamePrefs.OfferState < 0)
            numNotification++;

        return numNotification;
    }

    public static int CheckNotificationNormal()
    {
        int numNotification = 0;

        for (int i = 0; i < Configs.TotalSkill; i++)
        {
            SkillType skillType = (SkillType)i;
            if (skillType.GetLevel() <= 0)
                continue;

            if (!skillType.UpgradeableNotified())
            {
                numNotification++;
            }
        }

        return numNotification;
    }

    public static int CheckNotificationHigh()
    {
        int numNotification = 0;

        for (int i = 0; i < Configs.TotalSkill; i++)
        {
            SkillType skillType = (SkillType)i;
            if (!skillType.UnlockNewShowed())
            {
                numNotification++;
            }
        }

        return numNotification;
    }
}
