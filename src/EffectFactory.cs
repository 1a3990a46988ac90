/*
 * Holds fifteen effect prefab references serialized in one ScriptableObject asset and hands them
 * out through read-only properties, so code reaches them via
 * SingletonScriptableObject<EffectFactory>.Instance, as EffectManager does for Landing and
 * MapOverlay.
 */
using UnityEngine;

/// <summary>
/// Effect prefabs, set in the asset.
/// </summary>
public class EffectFactory : SingletonScriptableObject<EffectFactory>
{
    /// <summary>
    /// Each slot is filled in the asset's inspector; one left empty reads as null through its
    /// property.
    /// </summary>
    [SerializeField] private GameObject _checkpointAppear;
    [SerializeField] private GameObject _fxBoosterDamage;
    [SerializeField] private GameObject _fxBuyHP;
    [SerializeField] private GameObject _fxBuyMana;
    [SerializeField] private GameObject _fxStarCollect;
    [SerializeField] private GameObject _fxUnlockButton;
    [SerializeField] private GameObject _finishProgress;
    [SerializeField] private GameObject _hpTrail;
    /// <summary>
    /// EffectManager.PlayLandingEffect spawns this at the landing character's position.
    /// </summary>
    [SerializeField] private GameObject _landing;
    [SerializeField] private GameObject _manaTrail;
    /// <summary>
    /// EffectManager.ShowMapOverlay creates this once under the main camera, scales its sprite to
    /// the camera's view and reuses it on later calls.
    /// </summary>
    [SerializeField] private GameObject _mapOverlay;
    [SerializeField] private GameObject _shopUnlockNew;
    [SerializeField] private GameObject _textCriticalDamage;
    [SerializeField] private GameObject _textNormalDamage;
    [SerializeField] private GameObject _unlockZone;

    /// <summary>
    /// Getters only: the prefabs change by editing the asset, not from code.
    /// </summary>
    public GameObject CheckpointAppear { get { return _checkpointAppear; } }
    public GameObject FXBoosterDamage { get { return _fxBoosterDamage; } }
    public GameObject FXBuyHP { get { return _fxBuyHP; } }
    public GameObject FXBuyMana { get { return _fxBuyMana; } }
    public GameObject FXStarCollect { get { return _fxStarCollect; } }
    public GameObject FXUnlockButton { get { return _fxUnlockButton; } }
    public GameObject FinishProgress { get { return _finishProgress; } }
    public GameObject HPTrail { get { return _hpTrail; } }
    public GameObject Landing { get { return _landing; } }
    public GameObject ManaTrail { get { return _manaTrail; } }
    public GameObject MapOverlay { get { return _mapOverlay; } }
    public GameObject ShopUnlockNew { get { return _shopUnlockNew; } }
    public GameObject TextCriticalDamage { get { return _textCriticalDamage; } }
    public GameObject TextNormalDamage { get { return _textNormalDamage; } }
    public GameObject UnlockZone { get { return _unlockZone; } }
}
