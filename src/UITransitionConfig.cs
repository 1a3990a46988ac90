/*
 * Keeps tunable timings as serialized fields of a singleton ScriptableObject asset, grouped under
 * Inspector headers, and lets other code read them through get-only properties. The values given
 * here are only the initial defaults; once the asset is saved, its stored values take their place.
 * DOTween is imported for the Ease type of one field.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Timings of the UI and stage transitions, in seconds, edited as an asset.
/// </summary>
public class UITransitionConfig : SingletonScriptableObject<UITransitionConfig>
{
    /// <summary>
    /// Changing a default here does not change an asset that already exists, because the asset
    /// keeps its saved value. Edit the asset to retune a timing.
    /// </summary>
    [Header("End game")]
    [SerializeField] private float _endGameSlowMotionTimeScale = 0.3f;
    [SerializeField] private float _endGameSlowMotionTime = 1f;
    [SerializeField] private float _winGameStageClearDelay = 0.5f;
    [SerializeField] private float _winGameDelay = 2f;
    [SerializeField] private float _loseGameDelay = 1.5f;
    [SerializeField] private float _winGameUIDelay = 0.5f;
    [SerializeField] private float _endGameCollectItemTime = 1f;

    [Header("Player deploy")]
    [SerializeField] private float _playerDeployDelay = 1.2f;
    [SerializeField] private float _playerActiveDelay = 2f;
    [SerializeField] private float _playerTruckHorizontalDistance = 12f;
    [SerializeField] private float _enterDelay = 0.2f;
    [SerializeField] private float _enterDuration = 1f;
    [SerializeField] private float _leaveDuration = 1f;
    [SerializeField] private float _stopDuration = 0.5f;
    [SerializeField] private float _delayOpen = 0.8f;
    /// <summary>
    /// A DOTween easing curve picked in the Inspector rather than a number. It is passed on as it
    /// stands to whatever tween reads EaseIn.
    /// </summary>
    [SerializeField] private Ease _easeIn = Ease.OutCubic;

    [Header("Stage selection")]
    [SerializeField] private float _delayBeforePlayUnlockStage = 0.5f;

    /// <summary>
    /// None of these properties has a setter, so code can read the timings but cannot change them
    /// at run time.
    /// </summary>
    public float EndGameSlowMotionTimeScale { get { return _endGameSlowMotionTimeScale; } }
    public float EndGameSlowMotionTime { get { return _endGameSlowMotionTime; } }
    public float WinGameStageClearDelay { get { return _winGameStageClearDelay; } }
    public float WinGameDelay { get { return _winGameDelay; } }
    public float LoseGameDelay { get { return _loseGameDelay; } }
    public float WinGameUIDelay { get { return _winGameUIDelay; } }
    public float EndGameCollectItemTime { get { return _endGameCollectItemTime; } }
    public float PlayerDeployDelay { get { return _playerDeployDelay; } }
    public float PlayerActiveDelay { get { return _playerActiveDelay; } }
    public float PlayerTruckHorizontalDistance { get { return _playerTruckHorizontalDistance; } }
    public float EnterDelay { get { return _enterDelay; } }
    public float EnterDuration { get { return _enterDuration; } }
    public float LeaveDuration { get { return _leaveDuration; } }
    public float StopDuration { get { return _stopDuration; } }
    public float DelayOpen { get { return _delayOpen; } }
    public Ease EaseIn { get { return _easeIn; } }
    public float DelayBeforePlayUnlockStage { get { return _delayBeforePlayUnlockStage; } }
}
