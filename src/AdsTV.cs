/*
 * Rewards the player for touching an ad TV, either directly or after a rewarded video. OnCollected
 * plays the collect animation and, a tenth of a second later, hooks a TriggerHandler on the child
 * collider to OnTriggerEnter2D. Player contact then takes one of three paths: reward at once when
 * the no-video preference is set, show a "not ready" notification when offline or no video is
 * loaded, or play the video and reward only on a rewarded result. OnReward picks an item from the
 * player's state, spawns it above the TV and destroys the TV.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class AdsTV : MonoBehaviour
{
    private bool _showingNotification;

    private void OnDestroy()
    {
        gameObject.KillTweens();
    }

    public void OnCollected()
    {
        var animator = GetComponentInChildren<Animator>();
        animator.SetTrigger(TriggerHelper.Collect);
        // Contact is handled only once the handler is added, 0.1 s after the collect trigger.
        gameObject.DelayCall(0.1f, delegate()
        {
            var col = GetComponentInChildren<Collider2D>();
            var handler = col.gameObject.AddComponent<TriggerHandler>();
            handler.OnEnter = OnTriggerEnter2D;
        }, false);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!col.IsPlayer()) return;
        SoundManager.PlaySound(SoundID.CoinCollect);
        
        if (GamePrefs.NoVideoAdsChest)
        {
            OnReward();
            return;
        }

        if (!Helper.IsOnline() || !AdsManager.IsVideoLoaded)
        {
            ShowNotification(NotificationText.NotReady);
            return;
        }

        MainGame.Instance.ShowRewardedVideo(delegate(VideoAdsResult result)
        {
            if (result.IsRewarded())
            {
                OnReward();
            }
        });
    }

    private void OnReward()
    {
        var type = GetRewardedItem();
        var position = transform.position;
        position.y += 0.55f;

        if (type == ItemType.Coin)
        {
            // Coins drop in three levels, each with its own configured count; a count of zero or
            // less spawns nothing for that level.
            SpawnItems(type, 1, Configs.RewardedCoinLv1Count, position);
            SpawnItems(type, 2, Configs.RewardedCoinLv2Count, position);
            SpawnItems(type, 3, Configs.RewardedCoinLv3Count, position);
        }
        else
        {
            var level = Configs.GetItemMaxLevel(type);
            SpawnItems(type, level, 1, position);
        }

        Destroy(gameObject);
    }

    private void ShowNotification(NotificationText text)
    {
        // Only one notification shows at a time; the notification's completion callback clears the
        // flag.
        if (_showingNotification) return;
        _showingNotification = true;
        TextManager.ShowNotification(text, transform.position, delegate(GameObject go)
        {
            _showingNotification = false;
        });
    }

    private static void SpawnItems(ItemType type, int level, int count, Vector3 position)
    {
        if (count <= 0) return;

        ItemSpread.SpreadItemEvenly(type, position, count, level, ForceRangeType.Normal);
    }

    /// <summary>
    /// Checks needs in order: health at or below the threshold, then mana, then ammo, then any
    /// health, mana or ammo below 100, and falls back to coins. A negative mana or ammo value skips
    /// that stat's checks.
    /// </summary>
    private static ItemType GetRewardedItem()
    {
        var player = MainGame.MainPlayer;
        var hp = player.RemainingHpPercentage;
        if (hp <= Configs.RewardedItemMaxRemainingPercentage)
        {
            return ItemType.Hp;
        }

        var mana = player.RemainingManaPercentage;
        if (mana >= 0 && mana <= Configs.RewardedItemMaxRemainingPercentage)
        {
            return ItemType.Mana;
        }

        var ammo = player.RemainingAmmoPercentage;
        if (ammo >= 0 && ammo <= Configs.RewardedItemMaxRemainingPercentage)
        {
            // With RewardedGunPercentage 30 the cut is 0.3, so a roll above it (about 70%) gives
            // ammo and the rest give health.
            return Random.value > Configs.RewardedGunPercentage * 0.01f ? ItemType.Ammo : ItemType.Hp;
        }

        if (hp < 100)
        {
            return ItemType.Hp;
        }

        if (mana >= 0 && mana < 100)
        {
            return ItemType.Mana;
        }

        if (ammo >= 0 && ammo < 100)
        {
            return Random.value > Configs.RewardedGunPercentage * 0.01f ? ItemType.Ammo : ItemType.Hp;
        }

        return ItemType.Coin;
    }
}
