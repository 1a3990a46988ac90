/*
 * Shop truck that, when the player first enters its trigger, opens its animation, makes the player
 * stand, and after one second opens the in-game shop popup. Closing the popup plays the close
 * animation and resumes the player.
 */
using DG.Tweening;
using UnityEngine;

public class ShopInGameTruck : MonoBehaviour
{
    #region Fields
    private Animator _truckAnimator;

    static readonly float OpenDelay = 1f;
    #endregion

    #region MonoBehaviour
    void Awake()
    {
        _truckAnimator = GetComponentInChildren<Animator>();
    }
    #endregion

    #region Colliders functions
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.IsPlayer())
        {
            _truckAnimator.Play(HashDictionary.Open);
            MainGame.MainPlayer.ForceStand();

            gameObject.DelayCall(OpenDelay, OpenInGameShop);

            // Disabled so the shop opens only on the first entry.
            GetComponent<Collider2D>().enabled = false;
        }
    }

    void OpenInGameShop()
    {
        SimpleSingleton<MainGameUI>.Instance.OpenShopInGamePopup(OnShopInGameClosed);
    }

    void OnShopInGameClosed()
    {
        _truckAnimator.Play(HashDictionary.Close);

        // Resume
        MainGame.MainPlayer.Resume();
    }
    #endregion
}
