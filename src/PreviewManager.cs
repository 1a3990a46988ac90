/*
 * Plays looping shop previews of player skills and costumes. A skill preview first builds a
 * sequence of on-screen button prompts. It then builds DOTween sequences for the player, the
 * enemies and, for shooting, the bullets. FinishInitActing joins these in parallel into
 * _actingSequence, which loops forever until it is killed. PreviewSkill is the entry point: it
 * records the skill and level, redraws the level dots, shows or hides enemies and dispatches to
 * the matching preview. Shop tab switches and focus loss call ResetPreview, which kills the loop
 * and hides the enemies. Each sequence starts with a callback that resets poses, so every loop
 * restart replays from the same state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PreviewManager : MonoBehaviour
{
    #region Constants

    // Double Jump
    private static readonly float DoubleJumpPlayerStartPosX    = -50f;
    /// <summary>
    /// All durations are in seconds. They serve both as prompt delays and as sequence intervals. So
    /// the first Jump prompt fires at 1.0s, exactly when the first jump starts, and the second at
    /// 1.0 + 0.5 = 1.5s, when the second jump starts.
    /// </summary>
    private static readonly float DoubleJumpStartDuration      = 1f;
    private static readonly float DoubleJumpFirstJumpDuration  = 0.5f;
    private static readonly float DoubleJumpSecondJumpDuration = 0.5f;
    private static readonly float DoubleJumpFirstJumpHeight    = 180f;
    /// <summary>
    /// Both DeltaX values are offsets from DoubleJumpPlayerStartPosX, not from the previous jump.
    /// The first jump ends at x = -50 + 50 = 0, y = 180, and the second lands at x = -50 + 90 = 40,
    /// y = 0.
    /// </summary>
    private static readonly float DoubleJumpFirstJumpDeltaX    = 50f;
    private static readonly float DoubleJumpSecondJumpDeltaX   = 90f;
    private static readonly float DoubleJumpEndDuration        = 1f;

    // Hold and Throw
    private static readonly float HoldThrowStartDuration   = 0.5f;
    /// <summary>
    /// Hold-and-throw prompts fire at Start + WalkIn = 1.0s, when the grab begins, and at 1.0 +
    /// Grab = 1.5s, when the throw happens.
    /// </summary>
    private static readonly float HoldThrowWalkInDuration  = 0.5f;
    private static readonly float HoldThrowGrabDuration    = 0.5f;
    /// <summary>
    /// ThrowUp and OnAir time only the enemy's flight after the throw. The player just waits out
    /// HoldThrowEndDuration.
    /// </summary>
    private static readonly float HoldThrowThrowUpDuration = 0.25f;
    private static readonly float HoldThrowOnAirDuration   = 0.25f;
    private static readonly float HoldThrowSlideDuration   = 0.5f;
    private static readonly float HoldThrowEndDuration     = 0.7f;

    // Shooting
    private static readonly int   ShootingShotCount          = 3;
    private static readonly float ShootingStartDuration      = 1f;
    private static readonly float ShootingShootRate          = 0.3f;
    private static readonly float ShootingEndDuration        = 1f;
    /// <summary>
    /// Bullet travel times. A normal bullet reaches x = 100 in 0.3s, so the first enemy hit is
    /// scheduled at Start + 0.3 = 1.3s. A piercing bullet flies on to x = 200 in 0.35s.
    /// </summary>
    private static readonly float ShootingNormalDuration     = 0.3f;
    private static readonly float ShootingPiercingDuration   = 0.35f;

    // Special Skill
    private static readonly float SpecialSkillStartDuration  = 1f;
    /// <summary>
    /// The enemies walk in over Start + Duration = 1.6s, so they are hit when the ultimate effect
    /// ends. The player then idles for the end duration.
    /// </summary>
    private static readonly float SpecialSkillDuration       = 0.6f;
    private static readonly float SpecialSkillEndDuration    = 1.5f;

    #endregion

    #region Internal Variables

    /// <summary>
    /// Pool of prompt buttons parented under _actionButtonRoot.
    /// </summary>
    private BasePool  _previewButtonPool;
    /// <summary>
    /// The most recently built prompt sequence. FinishInitActing joins it into the loop, so a
    /// ConstructPreviewButtons call must come before FinishInitActing.
    /// </summary>
    private Sequence  _buttonSequence;
    /// <summary>
    /// The master looping sequence. It is replaced by FinishInitActing and killed by ResetPreview
    /// and OnDestroy. Some previews attach OnKill cleanups to it.
    /// </summary>
    private Sequence  _actingSequence;

    private PreviewEntity _player = new PreviewEntity();
    private PreviewEntity _wolf1  = new PreviewEntity();
    private PreviewEntity _wolf2  = new PreviewEntity();
    private PreviewEntity _bird   = new PreviewEntity();

    /// <summary>
    /// Read by navigation to find the maximum level of the skill being previewed.
    /// </summary>
    private SkillType _currentSkill = SkillType.None;

    #endregion

    #region Serialized Variables

    [SerializeField] private Transform _bulletRoot;
    [SerializeField] private Transform _effectRoot;

    // Characters
    [SerializeField] private Transform _wolf1Transform;
    [SerializeField] private Transform _wolf2Transform;
    [SerializeField] private Transform _birdTransform;

    // Action Buttons
    [SerializeField, Space]    private Transform  _actionButtonRoot;

    private Transform _playerTransform;

    /// <summary>
    /// Reusable paused tweens with auto-kill off, so they can be played forward, backward or
    /// restarted many times.
    /// </summary>
    private Tween _scaleTween, _costumeTween;
    private PlayerSkinComponent _playerSkinCmp;

    #endregion

    #region Preview Const

    private static readonly Vector3 GroundAttackPlayerStartPos = Vector3.zero;
    /// <summary>
    /// The wolf starts 320 units right of the player and walks in to x = 100 during the start
    /// interval.
    /// </summary>
    private static readonly Vector3 GroundAttackEnemyStartPos  = new Vector3(320f, 0f, 0f);

    private static readonly float GroundAttackStartDuration = 1f;
    private static readonly float GroundAttackEndDuration   = 1f;

    #endregion

    private void InitPreviewButtons()
    {
        _previewButtonPool = new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.PreviewButton, 0);
    }

    /// <summary>
    /// delays[i] is the wait before button i plays, so button i plays at delays[0] + … + delays[i].
    /// delays must hold at least types.Length entries, and any extra entries are ignored.
    /// </summary>
    private Sequence ConstructPreviewButtons(ControlButtonType[] types, float[] delays)
    {
        // Deactivating every child hides the prompts of the previous preview before new ones are
        // fetched.
        _actionButtonRoot.SetActiveChildren(false);

        _buttonSequence = DOTween.Sequence();

        for (int i = 0; i < types.Length; i++)
        {
            PreviewButton button = _previewButtonPool.GetObjectRelative(_actionButtonRoot).GetComponent<PreviewButton>();
            // Keeps on-screen order equal to input order, so the left-to-right order matches the
            // press order.
            button.transform.SetSiblingIndex(i);
            button.Image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetControlButton(types[i]);

            _buttonSequence.AppendInterval(delays[i]);
            _buttonSequence.AppendCallback(button.Play);
        }

        return _buttonSequence;
    }

    /// <summary>
    /// Shows a single button that plays once per delay entry. The length of delays sets the number
    /// of presses.
    /// </summary>
    private Sequence ConstructPreviewButtonRepeat(ControlButtonType type, float[] delays)
    {
        _actionButtonRoot.SetActiveChildren(false);

        _buttonSequence = DOTween.Sequence();

        PreviewButton button = _previewButtonPool.GetObjectRelative(_actionButtonRoot).GetComponent<PreviewButton>();
        button.Image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.GetControlButton(type);

        for (int i = 0; i < delays.Length; i++)
        {
            _buttonSequence.AppendInterval(delays[i]);
            _buttonSequence.AppendCallback(button.Play);
        }

        return _buttonSequence;
    }

    private void OnDestroyPreviewButtons()
    {
        _buttonSequence.SafeKill();
    }

    #region Air Attack

    /// <summary>
    /// Air attack timings. Each hit is a forward swing and a backward recoil of AirAttackDuration
    /// each, so one hit takes 0.4s.
    /// </summary>
    private static readonly float AirAttackStartDuration   = 1f;
    private static readonly float AirAttackEndDuration     = 1f;
    private static readonly float AirAttackJumpDuration    = 0.2f;
    private static readonly float AirAttackDuration        = 0.2f;

    private static readonly float AirAttackJumpHeight      = 200f;

    /// <summary>
    /// Forward and backward deltas sum to (+50, 0), so after each hit the player is back at jump
    /// height and 50 units further right.
    /// </summary>
    private static readonly Vector3 AirAttackForwardDelta  = new Vector3(150f, -150f, 0f);
    private static readonly Vector3 AirAttackBackwardDelta = new Vector3(-100f, 150f, 0f);
    private static readonly Vector3 AirAttackPlayerStartPos = new Vector3(-100, 0, 0);

    /// <summary>
    /// Level data and level for the current air attack preview. The level indexes effect arrays as
    /// level - 1, so it must be at least 1.
    /// </summary>
    private AirAttackLevelData _airAttackData;
    private int _airAttackLevel;

    public void PreviewAirAttack(int level)
    {
        _airAttackData = AirAttackLevelData.Get(_config, level);
        _airAttackLevel = level;

        List<ControlButtonType> controlButtons = new List<ControlButtonType>();
        List<float> buttonTime = new List<float>();

        controlButtons.Add(ControlButtonType.Jump);
        
        // Prompt times: Jump at 1.0s, then the first Attack after the 0.2s jump (1.2s), then one
        // every 0.4s. Each Attack lines up with the start of a forward swing. buttonTime ends up
        // one entry longer than controlButtons, and that extra entry is unused.
        buttonTime.Add(AirAttackStartDuration);
        buttonTime.Add(AirAttackJumpDuration);

        for (int i = 0; i < _airAttackData.TotalHit; i++)
        {
            // Doubled because each hit is one forward and one backward move.
            buttonTime.Add(AirAttackDuration * 2f);
            controlButtons.Add(ControlButtonType.Attack);
        }

        ConstructPreviewButtons(controlButtons.ToArray(), buttonTime.ToArray());

        FinishInitActing(AirAttackPlayerTween(), AirAttackEnemyTween());

        // If the loop is killed mid-swing, the recoil callback never runs. So the last stored
        // effect is destroyed here instead.
        _actingSequence.OnKill(() =>
        {
            if (_airAttackEffect != null)
            {
                Destroy(_airAttackEffect);
            }
        });
    }

    private Sequence AirAttackPlayerTween()
    {
        // The player is placed at once so the preview starts from the right spot before the first
        // callback runs.
        Vector3 localPos = AirAttackPlayerStartPos;
        _playerTransform.localPosition = localPos;

        Sequence s = DOTween.Sequence();
        s.AppendCallback(AirAttackPlayerStart);
        s.AppendInterval(AirAttackStartDuration);

        // localPos accumulates absolute targets. Each move tweens to the total so far, not by a
        // relative amount.
        localPos += Vector3.up * AirAttackJumpHeight;
        s.AppendCallback(AirAttackPlayerStartJump);
        s.Append(_player.Transform.DOLocalMove(localPos, AirAttackJumpDuration).SetEase(Ease.Linear));

        // Example with TotalHit = 2: (-100,0) → (-100,200) → (50,50) → (-50,200) → (100,50) →
        // (0,200), then the fall to (0,0).
        for (int i = 0; i < _airAttackData.TotalHit; i++)
        {
            localPos += AirAttackForwardDelta;
            s.AppendCallback(AirAttackPlayerJumpForward);
            s.Append(_playerTransform.DOLocalMove(localPos, AirAttackDuration).SetEase(Ease.Linear));

            localPos += AirAttackBackwardDelta;
            s.AppendCallback(AirAttackPlayerJumpBackward);
            s.Append(_player.Transform.DOLocalMove(localPos, AirAttackDuration).SetEase(Ease.OutCubic));
        }

        // Drops by the same height it rose, so the landing y equals the start y of 0.
        localPos += Vector3.down * AirAttackJumpHeight;
        s.AppendCallback(AirAttackPlayerFall);
        s.Append(_player.Transform.DOLocalMove(localPos, AirAttackJumpDuration).SetEase(Ease.InCubic));

        s.AppendCallback(AirAttackPlayerLanding);
        s.AppendInterval(AirAttackEndDuration);

        return s;
    }

    private void AirAttackPlayerStart()
    {
        // Re-placing the player here makes each loop restart begin at the start position, wherever
        // the last loop ended.
        _playerTransform.localPosition = AirAttackPlayerStartPos;
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void AirAttackPlayerStartJump()
    {
        _player.SetTrigger(TriggerHelper.Jump);
    }

    private GameObject _airAttackEffect;

    private void AirAttackPlayerJumpForward()
    {
        _player.SetTrigger(TriggerHelper.AirAttack);
        // Only the latest effect is kept. The next recoil or the sequence's OnKill destroys it.
        _airAttackEffect = EffectManager.PlayAirAttack(_config.AirAttackEffect, _player.Transform);
        SoundManager.PlaySound(SoundID.PlayerAirAttack);
    }

    private void AirAttackPlayerJumpBackward()
    {
        _player.SetTrigger(TriggerHelper.Jump);
        if (_airAttackEffect != null)
        {
            Destroy(_airAttackEffect);
        }
    }

    private void AirAttackPlayerFall()
    {

    }

    private void AirAttackPlayerLanding()
    {
        _player.SetTrigger(TriggerHelper.Stand);
        // Spawned relative to the player, then moved under _effectRoot so ClearBulletAndEffect
        // removes it.
        Transform effect = SingletonScriptableObject<EffectFactory>.Instance.Landing.CreateLocal(_playerTransform).transform;
        effect.SetParent(_effectRoot);
    }

    private Sequence AirAttackEnemyTween()
    {
        _wolf1.Transform.localPosition = new Vector3(200f, 0f, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(AirAttackEnemyStart);
        // The walk from x 200 to 100 takes 1.0 + 0.2 + 0.2 = 1.4s, arriving just as the first
        // forward swing ends. Later hit callbacks at 0.4s spacing match the end of each following
        // swing.
        s.Append(_wolf1.Transform.DOLocalMoveX(100f, AirAttackStartDuration + AirAttackJumpDuration + AirAttackDuration).SetEase(Ease.Linear));
        for (int i = 0; i < _airAttackData.TotalHit; i++)
        {
            // Every hit but the last plays Stun1 and waits 0.4s. The last plays Stun2 and leads
            // straight into the knockback.
            if (i < _airAttackData.TotalHit - 1)
            {
                s.AppendCallback(AirAttackEnemyHit);
                s.AppendInterval(AirAttackDuration * 2f);
            }
            else
            {
                s.AppendCallback(AirAttackEnemyLastHit);
            }
        }
        // Knocks the wolf to local (250,0) in a 150-high arc over 0.5s, rotating it onto its side
        // at the same time.
        s.Append(_wolf1.Transform.DOLocalJump(Vector3.right * 250, 150, 1, 0.5f));
        s.Join(_wolf1.Transform.DORotate(new Vector3(0, 0, -90), 0.5f));

        return s;
    }

    private void AirAttackEnemyStart()
    {
        _wolf1Transform.localPosition = new Vector3(200f, 0f);
        _wolf1.SetTrigger(TriggerHelper.WalkAttack);
        _wolf1Transform.SetDirection(HDirection.Left);
    }

    private void AirAttackEnemyHit()
    {
        // Damage effects are chosen by level: level 1 uses element 0.
        GameObject damage = _config.AirAttackDamageEffects[_airAttackLevel - 1];

        Transform effect = damage.CreateLocal(_effectRoot).transform;
        SetObjectInsideMask(effect.gameObject);
        // Copies the player's local scale, which Awake sets to 100, so the effect matches the
        // player's size.
        effect.localScale = _playerTransform.localScale;
        // Randomly jitters each hit effect within 20 units around (100,100) so repeated hits don't
        // overlap exactly.
        effect.localPosition = new Vector3(100f, 100f, 0f) + Random.onUnitSphere * 20f;

        _wolf1.PlayHitColorEffect();
        _wolf1.SetTrigger(TriggerHelper.Stun1);
    }

    private void AirAttackEnemyLastHit()
    {
        GameObject damage = _config.AirAttackLastDamageEffects[_airAttackLevel - 1];

        Transform effect = damage.CreateLocal(_effectRoot).transform;
        SetObjectInsideMask(effect.gameObject);

        effect.localScale = _playerTransform.localScale;
        effect.localPosition = new Vector3(100f, 100f, 0f) + Random.onUnitSphere * 20f;
        _wolf1.PlayHitColorEffect();
        _wolf1.SetTrigger(TriggerHelper.Stun2);
    }

    #endregion

    /// <summary>
    /// Looked up on every access rather than cached.
    /// </summary>
    private PlayerConfig _config { get { return SingletonScriptableObject<PlayerConfig>.Instance; } }

    private void Awake()
    {
        // The player is spawned here, not serialized. It is scaled to 100 and given sorting
        // settings before every entity wrapper is built.
        _playerTransform = SingletonScriptableObject<PrefabFactory>.Instance.PreviewPlayer.Create(transform, false).transform;
        _playerTransform.SetScaleXY(100f);
        _playerTransform.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingLayerName = "Character";
        _playerTransform.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 2;
        _player.Construct(_playerTransform);
        _wolf1.Construct(_wolf1Transform);
        _wolf2.Construct(_wolf2Transform);
        _bird.Construct(_birdTransform);

        SetObjectInsideMask(_player.GameObject);

        _playerSkinCmp = _playerTransform.GetComponent<PlayerSkinComponent>();

        // Creates pools and tweens before Start, because Start's ResetPreview and any later
        // preview rely on them.
        InitPreviewNavigation();
        InitPreviewButtons();
        InitTween();
    }

    private void Start()
    {
        ResetPreview();
        SimpleSingleton<ShopManager>.Instance.OnSwitchTab += OnSwitchShopTab;
        SimpleSingleton<ShopManager>.Instance.OnFocusItem += OnFocusItem;
    }

    private static readonly float PreviewScale = 1.8f;
    private static readonly float PreviewCostumeTintScale = 1.9f;

    private void InitTween()
    {
        // The scale is set to 1 before building the scale tween and to PreviewScale before
        // building the costume pulse, then restored to 1. So the preview starts at scale 1.
        // _scaleTween runs 1 → 1.8 in 0.2s.
        transform.SetScaleXY(1f);
        _scaleTween = transform.DOScale(PreviewScale, 0.2f).SetEase(Ease.Linear).SetAutoKill(false).Pause();

        transform.SetScaleXY(PreviewScale);

        // Two yoyo loops of 0.1s grow to 1.9 and return, a 0.2s pulse.
        _costumeTween = transform.DOScale(PreviewCostumeTintScale, 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetAutoKill(false).Pause();

        transform.SetScaleXY(1f);
    }

    private void OnFocusItem(bool isFocus)
    {
        // Only losing focus resets. Gaining focus leaves the current preview running.
        if (!isFocus)
        {
            ResetPreview();
        }
    }

    private void OnSwitchShopTab(ShopManager.Tab tab)
    {
        // The Skill tab shrinks the preview back to scale 1, while Costume and Misc enlarge it.
        // Any other tab only resets.
        ResetPreview();
        switch (tab)
        {
            case ShopManager.Tab.Skill:
                _scaleTween.PlayBackwards();
                break;
            case ShopManager.Tab.Costume:
            case ShopManager.Tab.Misc:
                _scaleTween.PlayForward();
                break;
        }
    }

    private void SetObjectInsideMask(GameObject obj)
    {
        EffectManager.ProcessMaskEffectParticleSystem(obj);
        EffectManager.ProcessMaskEffectSpriteRenderer(obj);
    }

    /// <summary>
    /// Kills the previous loop, which runs its OnKill cleanups, and then joins the prompt sequence
    /// and every actor sequence at time 0. One loop lasts as long as the longest of them. Loops of
    /// -1 repeat forever with Restart.
    /// </summary>
    private void FinishInitActing(params Sequence[] actTween)
    {
        _actingSequence.SafeKill();
        _actingSequence = DOTween.Sequence();

        _actingSequence.Join(_buttonSequence);
        for (int i = 0; i < actTween.Length; i++)
        {
            _actingSequence.Join(actTween[i]);
        }

        _actingSequence.SetLoops(-1, LoopType.Restart);
    }

    private void Update()
    {
        // Entity wrappers need a per-frame tick from this component.
        _player.Update();
        _wolf1.Update();
        _wolf2.Update();
        _bird.Update();
    }

    private void OnDestroy()
    {
        OnDestroyPreviewButtons();
        _actingSequence.SafeKill();
        _scaleTween.SafeKill();
        _costumeTween.SafeKill();
    }

    /// <summary>
    /// Returns to an idle state. It kills the loop, stands the player at the origin, hides prompts
    /// and level navigation, restores the saved costume, removes spawned effects and bullets, and
    /// hides every enemy.
    /// </summary>
    private void ResetPreview()
    {
        _actingSequence.SafeKill();
        _playerTransform.localPosition = Vector3.zero;
        _player.SetTrigger(TriggerHelper.Stand);
        _actionButtonRoot.SetActiveChildren(false);

        _navigateRoot.SetActive(false);

        ResetCostume();
        ClearBulletAndEffect();

        _bird.SetActive(false);
        _wolf1.SetActive(false);
        _wolf2.SetActive(false);
    }

    private void ResetCostume()
    {
        PreviewHat(GamePrefs.PlayerHatIndex);
        PreviewShirt(GamePrefs.PlayerShirtIndex);
    }

    public void CostumeTintScale()
    {
        // Rewinds before playing, so a pulse that is already running starts again from the
        // beginning.
        _costumeTween.Restart(true);
        _costumeTween.Play();
    }

    private void ClearBulletAndEffect()
    {
        for (int i = _effectRoot.childCount - 1; i >= 0; i--)
        {
            Destroy(_effectRoot.GetChild(i).gameObject);
        }

        for (int i = _bulletRoot.childCount - 1; i >= 0; i--)
        {
            // Killing the bullet's tweens first keeps their OnComplete from spawning a hit effect
            // and destroying the bullet after this loop has already destroyed it.
            DOTween.Kill(_bulletRoot.GetChild(i));
            Destroy(_bulletRoot.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Preview skill with type and level
    /// </summary>
    /// <param name="skill">Skill</param>
    /// <param name="level">Level</param>
    public void PreviewSkill(SkillType skill, int level)
    {
        // Levels of 0 or below are treated as level 1, since effect arrays are indexed with level
        // - 1.
        if (level <= 0)
        {
            level = 1;
        }

        _currentLevel = level;
        _currentSkill = skill;

        // Must follow the two assignments above, because it reads _currentSkill and _currentLevel.
        UpdatePreviewLevel();

        // Default visibility: the bird only for double jump above level 1, wolf1 for every skill
        // except double jump, and wolf2 for hold-throw and special skill. Hold-throw and shooting
        // then override wolf2 from their level data.
        _bird.SetActive(skill == SkillType.DoubleJump && level > 1);
        _wolf1.SetActive(skill != SkillType.DoubleJump);
        _wolf2.SetActive(skill == SkillType.HoldThrow || skill == SkillType.SpecialSkill);

        ClearBulletAndEffect();

        // A skill with no case here, such as None, starts no new loop, but the level navigation is
        // still shown.
        switch (skill)
        {
            case SkillType.GroundAttack:
                PreviewGroundAttack(level);
                break;

            case SkillType.AirAttack:
                PreviewAirAttack(level);
                break;

            case SkillType.DoubleJump:
                PreviewDoubleJump(level);
                break;

            case SkillType.HoldThrow:
                PreviewHoldThrow(level);
                break;

            case SkillType.Shooting:
                PreviewShooting(level);
                break;

            case SkillType.SpecialSkill:
                PreviewSpecialSkill(level);
                break;
        }
    }

    /// <summary>
    /// Preview hat with index
    /// </summary>
    /// <param name="hatIndex"></param>
    public void PreviewHat(int hatIndex)
    {
        // Reapplies the saved shirt, so previewing a hat keeps the equipped shirt.
        _playerSkinCmp.ApplyHatSkin(hatIndex);
        _playerSkinCmp.ApplyShirtSkin(GamePrefs.PlayerShirtIndex);
    }

    /// <summary>
    /// Preview shirt with index
    /// </summary>
    /// <param name="shirtIndex"></param>
    public void PreviewShirt(int shirtIndex)
    {
        // Reapplies the saved hat, so previewing a shirt keeps the equipped hat.
        _playerSkinCmp.ApplyShirtSkin(shirtIndex);
        _playerSkinCmp.ApplyHatSkin(GamePrefs.PlayerHatIndex);
    }

    public void SetCombo(int costumeIndex)
    {
        // Applies the same index to hat and shirt.
        _playerSkinCmp.ApplyHatSkin(costumeIndex);
        _playerSkinCmp.ApplyShirtSkin(costumeIndex);
    }

    #region Double Jump

    public void PreviewDoubleJump(int level)
    {
        // Above level 1 the second jump becomes an attack and the bird enemy is added.
        _doubleJumpAttack = level > 1;

        float[] delays = new float[2];

        delays[0] = DoubleJumpStartDuration;
        delays[1] = DoubleJumpFirstJumpDuration;

        ConstructPreviewButtons(new ControlButtonType[] { ControlButtonType.Jump, ControlButtonType.Jump }, delays);

        if (!_doubleJumpAttack)
        {
            FinishInitActing(DoubleJumpPlayerTween());
        }
        else
        {
            FinishInitActing(DoubleJumpPlayerTween(), DoubleJumpEnemyTween());
        }
    }

    private bool _doubleJumpAttack = false;

    private Sequence DoubleJumpPlayerTween()
    {
        _player.Transform.localPosition = new Vector3(DoubleJumpPlayerStartPosX, 0f, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(DoubleJumpPlayerStart);
        s.AppendInterval(DoubleJumpStartDuration);
        s.AppendCallback(DoubleJumpPlayerFirstJump);
        // Arcs to (0,180) with jump power 120. The second jump below uses a higher 300 arc and
        // lands at (40,0).
        s.Append(_playerTransform.DOLocalJump(new Vector3(DoubleJumpPlayerStartPosX + DoubleJumpFirstJumpDeltaX, DoubleJumpFirstJumpHeight), 120f, 1, DoubleJumpFirstJumpDuration).SetEase(Ease.Linear));
        s.AppendCallback(DoubleJumpPlayerSecondJump);
        s.Append(_playerTransform.DOLocalJump(new Vector3(DoubleJumpPlayerStartPosX + DoubleJumpSecondJumpDeltaX, 0f), 300f, 1, DoubleJumpSecondJumpDuration).SetEase(Ease.Linear));
        s.AppendCallback(DoubleJumpPlayerLanding);
        s.AppendInterval(DoubleJumpEndDuration);

        return s;
    }

    private void DoubleJumpPlayerStart()
    {
        _player.Transform.localPosition = new Vector3(DoubleJumpPlayerStartPosX, 0f, 0f);
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void DoubleJumpPlayerFirstJump()
    {
        SoundManager.PlaySound(SoundID.PlayerJump);
        _player.SetTrigger(TriggerHelper.Jump);
    }

    private void DoubleJumpPlayerSecondJump()
    {
        SoundManager.PlaySound(SoundID.PlayerJump);

        if (_doubleJumpAttack)
        {
            _player.SetTrigger(TriggerHelper.DoubleJumpAttack);

            // The effect's local position is set to the prefab's own local offset.
            Transform effect = _config.DoubleJumpAttackEffect.Create(_playerTransform).transform;
            effect.localPosition = _config.DoubleJumpAttackEffect.transform.localPosition;
        }
        else
        {
            _player.SetTrigger(TriggerHelper.DoubleJump);
            Transform effect = SingletonScriptableObject<EffectFactory>.Instance.Landing.Create(transform).transform;
            // The landing dust gets the player's world position plus the prefab's position as an
            // offset, then is moved under _effectRoot so it stays behind.
            effect.position = _playerTransform.position + SingletonScriptableObject<EffectFactory>.Instance.Landing.transform.position;
            effect.SetParent(_effectRoot);
        }
    }

    private void DoubleJumpPlayerLanding()
    {
        Transform effect = SingletonScriptableObject<EffectFactory>.Instance.Landing.Create(transform).transform;
        effect.position = _playerTransform.position + SingletonScriptableObject<EffectFactory>.Instance.Landing.transform.position;
        effect.SetParent(_effectRoot);

        _player.SetTrigger(TriggerHelper.Stand);
        SoundManager.PlaySound(SoundID.PlayerLanding);
    }

    private Sequence DoubleJumpEnemyTween()
    {
        _birdTransform.SetLocalPositionXY(130f, 300f);
        _bird.SetActive(_doubleJumpAttack);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(DoubleJumpEnemyStart);
        // The bird is hit at 1.0 + 0.5 + 0.2 = 1.7s, which is 0.2s into the second jump that
        // starts at 1.5s.
        s.AppendInterval(DoubleJumpStartDuration + DoubleJumpFirstJumpDuration + 0.2f);
        s.AppendCallback(DoubleJumpEnemyHit);
        // Knocks the bird to (300,0) in a 300-high arc over 0.5s while rotating it 90 degrees.
        s.Append(_birdTransform.DOLocalJump(new Vector3(300f, 0f), 300f, 1, 0.5f).SetEase(Ease.Linear));
        s.Join(_birdTransform.DOLocalRotate(new Vector3(0f, 0f, -90f), 0.5f));

        return s;
    }

    private void DoubleJumpEnemyStart()
    {
        _birdTransform.SetLocalPositionXY(130f, 300f);
        _bird.SetTrigger(HashDictionary.Fly);
    }

    private void DoubleJumpEnemyHit()
    {
        // No effect or stun when the bird is hidden.
        if (!_bird.GameObject.activeInHierarchy)
        {
            return;
        }

        Transform effect = _config.AttackDamageEffect.CreateLocal(_playerTransform).transform;
        effect.localPosition = new Vector3(1f, 0.9f, 0f) + Random.onUnitSphere * 0.3f;
        effect.SetParent(_effectRoot);

        _bird.SetTrigger(HashDictionary.Stun1);
        _bird.PlayHitColorEffect();
    }

    #endregion

    #region Ground Attack

    private void PreviewGroundAttack(int level)
    {
        // The number of hits at this level sets the prompt count and the length of both actor
        // sequences.
        int hit = Configs.GetGroundAttackMaxHit(level);

        // One delay more than hits. Only the first hit entries are read, so the last ReadyTime
        // never delays a prompt. Example with 3 hits: prompts at 1.0, 1.0 + R1 and 1.0 + R1 + R2,
        // matching the player's hit callbacks.
        float[] delays = new float[hit + 1];

        ControlButtonType[] types = new ControlButtonType[hit];

        delays[0] = GroundAttackStartDuration;
        for (int i = 0; i < hit; i++)
        {
            types[i] = ControlButtonType.Attack;
            // Attack data is numbered from 1, hence i + 1.
            delays[i + 1] = GroundAttackLevelData.Get(_config, level).GetAttackData(i + 1).attackData.ReadyTime;
        }
        ConstructPreviewButtons(types, delays);

        FinishInitActing(GroundAttackPlayerTween(level), GroundAttackEnemyTween(level));
    }

    private Sequence GroundAttackPlayerTween(int level)
    {
        _playerTransform.localPosition = GroundAttackPlayerStartPos;

        GroundAttackLevelData data = GroundAttackLevelData.Get(_config, level);
        int hit = Configs.GetGroundAttackMaxHit(level);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(GroundAttackPlayerStart);
        s.AppendInterval(GroundAttackStartDuration);

        for (int i = 0; i < hit; i++)
        {
            // Declared inside the loop so each callback captures its own attack.
            var attackData = data.GetAttackData(i + 1);

            s.AppendCallback(() => this.GroundAttackPlayerHit(attackData));
            s.AppendInterval(attackData.attackData.ReadyTime);
        }

        s.AppendCallback(GroundAttackPlayerEnd);
        s.AppendInterval(GroundAttackEndDuration);

        return s;
    }

    private void GroundAttackPlayerStart()
    {
        _playerTransform.localPosition = GroundAttackPlayerStartPos;
        _player.SetTrigger(TriggerHelper.Stand); 
    }

    private void GroundAttackPlayerHit(GroundAttackData data)
    {
        _player.ForceSetTrigger(data.animationTrigger);

        Transform effect = data.effect.CreateLocal(_playerTransform).transform;
        effect.SetParent(_effectRoot);

        SetObjectInsideMask(effect.gameObject);

        SoundManager.PlaySound(data.soundID);
    }

    private void GroundAttackPlayerEnd()
    {
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private Sequence GroundAttackEnemyTween(int level)
    {
        _wolf1Transform.localPosition = GroundAttackEnemyStartPos;

        GroundAttackLevelData data = GroundAttackLevelData.Get(_config, level);
        int hits = Configs.GetGroundAttackMaxHit(level);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(GroundAttackEnemyStart);
        // The wolf walks from 320 to 100 during the start interval, reaching the player when the
        // first attack plays.
        s.Append(_wolf1.Transform.DOLocalMoveX(100, GroundAttackStartDuration).SetEase(Ease.Linear));

        for (int i = 0; i < hits; i++)
        {
            GroundAttackData attackData = data.GetAttackData(i + 1);

            // The copy is needed because the for variable is shared across iterations, so lambdas
            // capturing i would all see its final value.
            int hitIndex = i;
            // Enemy hit i lands BulletTime after player hit i. The gap ReadyTime - BulletTime then
            // returns to the next player hit before adding that hit's BulletTime. Example: R1 =
            // 0.4, B1 = 0.1, B2 = 0.15 gives hits at 1.1 and 1.55.
            s.AppendInterval(attackData.attackData.BulletTime);
            s.AppendCallback(() => this.GroundAttackEnemyHit(hitIndex));
            // No gap after the last hit, so the knockback follows it at once.
            if (i != hits - 1)
            {
                s.AppendInterval(attackData.attackData.ReadyTime - attackData.attackData.BulletTime);
            }
        }

        s.Append(_wolf1.Transform.DOLocalJump(Vector3.right * 250, 150, 1, 0.5f));
        s.Join(_wolf1.Transform.DORotate(new Vector3(0, 0, -90), 0.5f));

        return s;
    }

    private void GroundAttackEnemyStart()
    {
        _wolf1.Reset();
        _wolf1.SetTrigger(TriggerHelper.WalkAttack);
        _wolf1Transform.SetDirection(HDirection.Left);
    }

    private void GroundAttackEnemyHit(int hitIndex)
    {
        Transform effect = _config.AttackDamageEffect.CreateLocal(_playerTransform).transform;
        effect.localPosition = new Vector3(1f, 0.9f, 0f) + Random.onUnitSphere * 0.3f;
        effect.SetParent(_effectRoot);
        _wolf1.PlayHitColorEffect();

        // Even hit indexes play Stun1 and odd ones Stun2, alternating the reaction.
        if (hitIndex % 2 == 0)
        {
            _wolf1.SetTrigger(TriggerHelper.Stun1);
        }
        else if (hitIndex % 2 == 1)
        {
            _wolf1.SetTrigger(TriggerHelper.Stun2);
        }
    }

    #endregion

    #region Hold And Throw

    public void PreviewHoldThrow(int level)
    {
        // Levels with a positive fall-slide distance add a second wolf that the thrown wolf slides
        // into.
        _holdThrowSlide = _config.GetFallSlideDistance(level) > 0f;
        ConstructPreviewButtons(new ControlButtonType[] { ControlButtonType.Right, ControlButtonType.Right }, new float[] { HoldThrowStartDuration + HoldThrowWalkInDuration, HoldThrowGrabDuration, });
        FinishInitActing(HoldThrowPlayerTween(level), HoldThrowEnemyTween(level));
    }

    private bool _holdThrowSlide;

    private Sequence HoldThrowPlayerTween(int level)
    {
        // The player starts at x -200 and walks in to -100, next to the wolf at -50.
        _player.Transform.localPosition = new Vector3(-200f, 0f, 0f);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(HoldThrowPlayerStart);
        s.AppendInterval(HoldThrowStartDuration);

        s.AppendCallback(HoldThrowPlayerWalkIn);
        s.Append(_playerTransform.DOLocalMoveX(-100f, HoldThrowWalkInDuration).SetEase(Ease.Linear));

        s.AppendCallback(HoldThrowPlayerGrab);
        s.AppendInterval(HoldThrowGrabDuration);

        // The lambda captures level, which indexes the throw effects as level - 1.
        s.AppendCallback(() => this.HoldThrowPlayerThrow(level));
        s.AppendInterval(HoldThrowEndDuration);

        return s;
    }

    private void HoldThrowPlayerStart()
    {
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void HoldThrowPlayerWalkIn()
    {
        _player.SetTrigger(TriggerHelper.Walk);
    }

    private void HoldThrowPlayerGrab()
    {
        _player.SetTrigger(TriggerHelper.Grab);
    }

    private void HoldThrowPlayerThrow(int level)
    {
        _player.SetTrigger(TriggerHelper.Throw);
        _config.ThrowAttackEffects[level - 1].CreateLocal(_playerTransform).transform.SetParent(_effectRoot);
        SoundManager.PlaySound(SoundID.PlayerThrow);
    }

    private Sequence HoldThrowEnemyTween(int level)
    {
        // Overrides the wolf2 visibility set by PreviewSkill based on the slide flag.
        _wolf2.SetActive(_holdThrowSlide);

        _wolf1Transform.localPosition = new Vector3(-50f, 0f);
        _wolf1Transform.SetDirection(HDirection.Left);
        if (_holdThrowSlide)
        {
            _wolf2Transform.localPosition = new Vector3(180f, 0f);
            _wolf2Transform.SetDirection(HDirection.Left);
        }
        Sequence s = DOTween.Sequence();
        s.AppendCallback(HoldThrowEnemyBegin);
        // Waits out the player's stand and walk-in, 1.0s, so Grabbed coincides with the player's
        // grab.
        s.AppendInterval(HoldThrowStartDuration + HoldThrowWalkInDuration);
        s.AppendCallback(HoldThrowEnemyGrabbed);
        s.AppendInterval(HoldThrowGrabDuration);
        s.AppendCallback(HoldThrowEnemyThrowed);
        // Thrown back over the player to (-130,130) in 0.25s.
        s.Append(_wolf1Transform.DOLocalMove(new Vector3(-130f, 130f), HoldThrowThrowUpDuration).SetEase(Ease.Linear));
        if (_holdThrowSlide)
        {
            s.AppendCallback(HoldThrowEnemyFallSlide);
        }
        else
        {
            s.AppendCallback(HoldThrowEnemyFall);
        }
        s.Append(_wolf1Transform.DOLocalJump(new Vector3(50f, -130f), 10f, 1, HoldThrowOnAirDuration).SetEase(Ease.Linear));

        // With the slide, the wolf hits wolf2 and slides to x 200 over 0.5s. Without it, the wolf
        // lies down for the same 0.5s, so the loop length is equal either way.
        if (_holdThrowSlide)
        {
            s.AppendCallback(HoldThrowEnemyHit);
            s.Append(_wolf1Transform.DOLocalMoveX(200f, HoldThrowSlideDuration).SetEase(Ease.Linear));
        }
        else
        {
            s.AppendCallback(HoldThrowEnemyTouchGround);
            s.AppendInterval(HoldThrowSlideDuration);
        }

        s.AppendInterval(HoldThrowEndDuration);

        return s;
    }

    private void HoldThrowEnemyBegin()
    {
        _wolf1.SetTrigger(TriggerHelper.Stand);
        _wolf2.SetTrigger(TriggerHelper.Stand);

        _wolf1Transform.localPosition = new Vector3(-50f, 0f);
        _wolf1Transform.SetDirection(HDirection.Left);

        if (_holdThrowSlide)
        {
            _wolf2Transform.localPosition = new Vector3(200f, 0f);
            _wolf2Transform.SetDirection(HDirection.Left);
        }
    }

    private void HoldThrowEnemyGrabbed()
    {
        _wolf1.SetTrigger(TriggerHelper.Grabbed);
    }

    private void HoldThrowEnemyThrowed()
    {
        _wolf1.SetTrigger(TriggerHelper.Fall);
    }

    private void HoldThrowEnemyFall()
    {
        _wolf1.SetTrigger(TriggerHelper.Fall);
    }

    private void HoldThrowEnemyFallSlide()
    {
        _wolf1.SetTrigger(TriggerHelper.FallSlide);
    }

    private void HoldThrowEnemyTouchGround()
    {
        _wolf1.SetTrigger(TriggerHelper.Down);
    }

    private void HoldThrowEnemyHit()
    {
        _wolf2.SetTrigger(TriggerHelper.Stun2);
        _wolf2.PlayHitColorEffect();
    }

    #endregion

    #region Navigation

    [SerializeField] private Button _btnNavigateLeft, _btnNavigateRight;
    [SerializeField] private Transform _navigateLevelRoot;
    [SerializeField] private GameObject _navigateRoot;
    private BasePool _navigateDots;
    /// <summary>
    /// Shared by PreviewSkill and the navigation buttons.
    /// </summary>
    private int _currentLevel;

    private void InitPreviewNavigation()
    {
        _navigateDots = new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.PreviewLevelDot, 5);

        _btnNavigateLeft.onClick.AddListener(() => NavigatePreview(-1));
        _btnNavigateRight.onClick.AddListener(() => NavigatePreview(1));
    }

    private void NavigatePreview(int change)
    {
        // Clamps to 1..max level. Example: at level 3 of 3, pressing right keeps 3 and restarts
        // the same preview.
        int maxLv = _currentSkill.GetMaxLevel();
        _currentLevel += change;
        _currentLevel = Mathf.Clamp(_currentLevel, 1, maxLv);
        PreviewSkill(_currentSkill, _currentLevel);
    }

    private void UpdatePreviewLevel()
    {
        _navigateRoot.SetActive(true);
        // All dots are hidden, then one per level is taken from the pool and ordered by sibling
        // index.
        _navigateLevelRoot.SetActiveChildren(false);

        int maxLv = _currentSkill.GetMaxLevel();

        // Example: max 4, current 2 gives the dots empty, full, empty, empty.
        for (int i = 0; i < maxLv; i++)
        {
            if (i + 1 == _currentLevel)
            {
                GetPreviewLevelDot(true).transform.SetSiblingIndex(i);
            }
            else
            {
                GetPreviewLevelDot(false).transform.SetSiblingIndex(i);
            }
        }

        // The left arrow hides at level 1 and the right arrow at the max level.
        _btnNavigateLeft.gameObject.SetActive(_currentLevel > 1);
        _btnNavigateRight.gameObject.SetActive(_currentLevel < maxLv);
    }

    private GameObject GetPreviewLevelDot(bool isOn)
    {
        GameObject dot = _navigateDots.GetObjectRelative(_navigateLevelRoot);
        dot.GetComponent<Image>().sprite = isOn ? SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobFull : SingletonScriptableObject<SpriteFactory>.Instance.LevelKnobEmpty;
        return dot;
    }

    #endregion

    #region Shooting

    private bool _shootingPiercing;

    public void PreviewShooting(int level)
    {
        // The pass-through flag of the gun's normal bullet decides whether wolf2 appears and how
        // far bullets fly.
        _shootingPiercing = _config.GetGunData(level).NormalBullet.PassThrough;

        // Prompts at 1.0s, 1.3s and 1.6s, matching the player's shoot triggers.
        float[] delays = new float[ShootingShotCount];
        delays[0] = ShootingStartDuration;
        for (int i = 1; i < delays.Length; i++)
        {
            delays[i] = ShootingShootRate;
        }
        ConstructPreviewButtonRepeat(ControlButtonType.Shooting, delays);

        FinishInitActing(ShootingPlayerTween(level), ShootingEnemyTween(level), ShootingBulletTween(level));

        // HasGun is set during setup, not in a loop callback, so it stays on across loops. This
        // cleanup turns it off only when the loop is killed.
        _actingSequence.OnKill(() =>
        {
            _player.Animator.SetBool(TriggerHelper.HasGun, false);
        });
    }

    private Sequence ShootingPlayerTween(int level)
    {
        _playerTransform.localPosition = new Vector3(-200f, 0f, 0f);
        // The gun skin and HasGun are applied once at setup, not on each loop.
        _playerSkinCmp.ApplyGunSkin(_config.GetGunData(level));
        _player.Animator.SetBool(TriggerHelper.HasGun, true);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(ShootingPlayerStart);
        s.AppendInterval(ShootingStartDuration);
        for (int i = 0; i < ShootingShotCount; i++)
        {
            if (i > 0)
            {
                s.AppendInterval(ShootingShootRate);
            }
            s.AppendCallback(ShootingPlayerShoot);
        }
        // A short pause after the last shot before returning to stand.
        s.AppendInterval(0.2f);
        s.AppendCallback(ShootingPlayerEnd);
        s.AppendInterval(ShootingEndDuration);

        return s;
    }

    private void ShootingPlayerStart()
    {
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void ShootingPlayerShoot()
    {
        _player.ForceSetTrigger(TriggerHelper.Shoot);
    }

    private void ShootingPlayerEnd()
    {
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private Sequence ShootingEnemyTween(int level)
    {
        _wolf2.SetActive(_shootingPiercing);

        _wolf1Transform.localPosition = new Vector3(120f, 0f);
        _wolf1Transform.SetDirection(HDirection.Left);
        if (_shootingPiercing)
        {
            _wolf2Transform.localPosition = new Vector3(200f, 0f);
            _wolf2Transform.SetDirection(HDirection.Left);
        }
        Sequence s = DOTween.Sequence();
        s.AppendCallback(ShootingEnemyStart);

        // The first hit comes at 1.0 + 0.3 = 1.3s, when a normal bullet fired at 1.0s reaches x =
        // 100.
        s.AppendInterval(ShootingStartDuration + ShootingNormalDuration);
        for (int i = 0; i < ShootingShotCount; i++)
        {
            int hit = i;
            s.AppendCallback(() => this.ShootingEnemy1Hit(hit));
            // Wolf2 reacts 0.1s after wolf1. The remaining ShootRate - 0.1 keeps the hit pairs
            // 0.3s apart.
            s.AppendInterval(0.1f);
            s.AppendCallback(() => this.ShootingEnemy2Hit(hit));
            if (i < ShootingShotCount - 1)
            {
                s.AppendInterval(ShootingShootRate - 0.1f);
            }
        }
        s.Append(_wolf1Transform.DOLocalJump(Vector3.right * 250, 150, 1, 0.5f));
        s.Join(_wolf1Transform.DORotate(new Vector3(0, 0, -90), 0.5f));

        // Wolf2 is knocked back alongside wolf1 only when bullets pierce.
        if (_shootingPiercing)
        {
            s.Join(_wolf2Transform.DOLocalJump(Vector3.right * 250, 150, 1, 0.5f));
            s.Join(_wolf2Transform.DORotate(new Vector3(0, 0, -90), 0.5f));
        }

        return s;
    }

    private void ShootingEnemyStart()
    {
        _wolf1Transform.localPosition = new Vector3(120f, 0f);
        _wolf1Transform.SetDirection(HDirection.Left);
        _wolf1.SetTrigger(TriggerHelper.Stand);

        if (_shootingPiercing)
        {
            _wolf2Transform.localPosition = new Vector3(200f, 0f);
            _wolf2Transform.SetDirection(HDirection.Left);
            _wolf2.SetTrigger(TriggerHelper.Stand);
        }
    }

    /// <summary>
    /// Alternates Stun1 and Stun2 per shot.
    /// </summary>
    private void ShootingEnemy1Hit(int hit)
    {
        if (hit % 2 == 0)
        {
            _wolf1.SetTrigger(TriggerHelper.Stun1);
        }
        else
        {
            _wolf1.SetTrigger(TriggerHelper.Stun2);
        }

        _wolf1.PlayHitColorEffect();
    }

    /// <summary>
    /// Uses the opposite phase to wolf1, so the two wolves never play the same stun on one shot.
    /// </summary>
    private void ShootingEnemy2Hit(int hit)
    {
        if (hit % 2 == 0)
        {
            _wolf2.SetTrigger(TriggerHelper.Stun2);
        }
        else
        {
            _wolf2.SetTrigger(TriggerHelper.Stun1);
        }
        _wolf2.PlayHitColorEffect();
    }

    /// <summary>
    /// The bullet timeline mirrors the player's shots. After the start interval, each shot fires
    /// NumBulletPerShot bullets 0.1s apart and then waits ShootRate minus the time already spent,
    /// so every shot block lasts 0.3s. Example with 3 bullets: fired at +0, +0.1 and +0.2, then a
    /// 0.1s wait.
    /// </summary>
    private Sequence ShootingBulletTween(int level)
    {
        GunData data = _config.GetGunData(level);

        bool isPiercing = data.NormalBullet.PassThrough;

        Sequence s = DOTween.Sequence();
        s.AppendInterval(ShootingStartDuration);
        for (int i = 0; i < ShootingShotCount; i++)
        {
            // The special bullet fires only on the last shot, and only if the gun has one. It
            // launches together with that shot's first normal bullet.
            if (i == ShootingShotCount - 1 && data.SpecialBullet.BulletPrefab != null)
            {
                s.AppendCallback(() =>
               {
                   SoundManager.PlaySound(data.SpecialBullet.ShootSound);
                   ShootingSpawnSpecialBullet(data.SpecialBullet.BulletPreview, data.SpecialBullet.HitEffect);
               });
            }

            float offsetSum = 0;
            for (int j = 0; j < data.NumBulletPerShot; j++)
            {
                // Copied per iteration so each callback keeps its own index.
                int bulletIndex = j;
                if (bulletIndex > 0)
                {
                    offsetSum += 0.1f;
                    s.AppendInterval(0.1f);
                }
                s.AppendCallback(() =>
                {
                    SoundManager.PlaySound(data.NormalBullet.ShootSound);
                    // Bullets alternate between heights 70 and 50.
                    ShootingSpawnBullet(data.NormalBullet.BulletPreview, data.NormalBullet.HitEffect, bulletIndex % 2 == 0 ? 70f : 50f, isPiercing);
                });
            }
            s.AppendInterval(ShootingShootRate - offsetSum);
        }
        return s;
    }

    private void ShootingSpawnBullet(GameObject prefab, GameObject explodeFX, float y, bool isPiercing)
    {
        Transform bulletTransform = prefab.CreateLocal(_bulletRoot).transform;
        bulletTransform.SetLocalPositionXY(-150f, y);

        // On arrival, a hit effect spawns at the bullet's world position and the bullet is
        // destroyed. A killed tween skips this step.
        TweenParams p = new TweenParams().SetEase(Ease.Linear).OnComplete(() =>
        {
            // The second argument is true when the effect prefab has no AutoDestroy component.
            Transform effect = explodeFX.Create(_effectRoot, explodeFX.GetComponent<AutoDestroy>() == null).transform;
            effect.position = bulletTransform.position;
            SetObjectInsideMask(effect.gameObject);
            Destroy(bulletTransform.gameObject);
        });

        // A piercing bullet flies from x -150 to 200 in 0.35s. A normal bullet stops at 100 after
        // 0.3s.
        if (isPiercing)
        {
            bulletTransform.DOLocalMoveX(200f, ShootingPiercingDuration).SetAs(p);
        }
        else
        {
            bulletTransform.DOLocalMoveX(100f, ShootingNormalDuration).SetAs(p);
        }
    }

    private void ShootingSpawnSpecialBullet(GameObject prefab, GameObject explodeFX)
    {
        Transform bulletTransform = prefab.CreateLocal(_bulletRoot).transform;
        bulletTransform.SetLocalPositionXY(-150f, 70f);

        // Holds the previous frame's position so each update can point the bullet along its
        // motion.
        Vector3 lastPos = bulletTransform.position;

        TweenParams p = new TweenParams().SetEase(Ease.Linear).OnUpdate(() =>
        {
            Vector3 delta = (bulletTransform.position - lastPos);
            delta.Normalize();
            // The heading angle comes from Atan2. Example: equal x and y movement gives 45
            // degrees. With no movement the normalized delta is zero and the angle becomes 0.
            float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
            bulletTransform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

            lastPos = bulletTransform.position;
        }).OnComplete(() =>
        {
            Transform effect = explodeFX.CreateLocal(_effectRoot).transform;
            effect.position = bulletTransform.position;
            SetObjectInsideMask(effect.gameObject);
            Destroy(bulletTransform.gameObject);
        });

        // Arcs from (-150,70) to (150,70) with a height of 100 over 0.3s, turning to face along
        // the curve.
        bulletTransform.DOLocalJump(new Vector3(150f, 70f), 100f, 1, ShootingNormalDuration).SetAs(p);
    }

    #endregion

    #region Special Skill

    public void PreviewSpecialSkill(int level)
    {
        _player.Transform.localPosition = Vector3.zero;
        // A single Skill prompt at 1.0s, when the ultimate starts.
        ConstructPreviewButtons(new ControlButtonType[] { ControlButtonType.Skill }, new float[] { SpecialSkillStartDuration });
        FinishInitActing(SpecialSkillPlayerTween(level), SpecialSkillEnemyTween());

        // The ultimate changes the player's animation speed, so killing the loop mid-skill
        // restores it to 1.
        _actingSequence.OnKill(() =>
        {
            _player.AnimSpeed = 1;
        });
    }

    private Sequence SpecialSkillPlayerTween(int level)
    {
        _player.Transform.localPosition = Vector3.zero;

        Sequence s = DOTween.Sequence();
        s.AppendCallback(SpecialSkillPlayerStart);
        s.AppendInterval(SpecialSkillStartDuration);
        s.AppendCallback(() => this.SpecialSkillPlayerUltimate(level));
        s.AppendInterval(SpecialSkillDuration);
        // The ultimate runs 0.6s, then the player holds 1.5s, for a total of 3.1s before the end
        // callback.
        s.AppendInterval(SpecialSkillEndDuration);
        s.AppendCallback(SpecialSkillPlayerEnd);

        return s;
    }

    private void SpecialSkillPlayerStart()
    {
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private void SpecialSkillPlayerUltimate(int level)
    {
        _player.SetTrigger(TriggerHelper.Skill);
        // Picks the sound by level offset from AddPlayerHpEffect, so level 2 uses the next SoundID
        // value.
        SoundManager.PlaySound(SoundID.AddPlayerHpEffect + level - 1);

        _player.AnimSpeed = _config.SkillGameSpeed;
        Transform effect = _config.SpecialSkillAttackEffects[level - 1].Create(_playerTransform, false).transform;
        effect.SetParent(_effectRoot);
        SetObjectInsideMask(effect.gameObject);
    }

    private void SpecialSkillPlayerEnd()
    {
        _player.Reset();
        _player.SetTrigger(TriggerHelper.Stand);
    }

    private Sequence SpecialSkillEnemyTween()
    {
        _wolf1Transform.localPosition = new Vector3(-300f, 0f);
        _wolf1Transform.SetDirection(HDirection.Right);
        _wolf2Transform.localPosition = new Vector3(300f, 0f);
        _wolf2Transform.SetDirection(HDirection.Left);

        Sequence s = DOTween.Sequence();
        s.AppendCallback(SpecialSkillEnemyStart);
        // The wolves walk from ±300 to ±150 over 1.6s and are hit when the ultimate's duration
        // ends.
        s.Append(_wolf1Transform.DOLocalMoveX(-150f, SpecialSkillStartDuration + SpecialSkillDuration).SetEase(Ease.Linear));
        s.Join(_wolf2Transform.DOLocalMoveX(150f, SpecialSkillStartDuration + SpecialSkillDuration).SetEase(Ease.Linear));
        s.AppendCallback(SpecialSkillEnemyHit);
        // Flung outward to ±350 in 180-high arcs over 0.8s, each rotating away from the player.
        s.Append(_wolf1.Transform.DOLocalJump(Vector3.left * 350, 180f, 1, 0.8f).SetEase(Ease.Linear));
        s.Join(_wolf2.Transform.DOLocalJump(Vector3.right * 350, 180f, 1, 0.8f).SetEase(Ease.Linear));
        s.Join(_wolf1.Transform.DORotate(new Vector3(0, 0, 90), 0.5f).SetEase(Ease.Linear));
        s.Join(_wolf2.Transform.DORotate(new Vector3(0, 0, -90), 0.5f).SetEase(Ease.Linear));

        return s;
    }

    private void SpecialSkillEnemyStart()
    {
        _wolf1Transform.localPosition = new Vector3(-300f, 0f);
        _wolf1Transform.SetDirection(HDirection.Right);
        _wolf2Transform.localPosition = new Vector3(300f, 0f);
        _wolf2Transform.SetDirection(HDirection.Left);
        _wolf1.Reset();
        _wolf2.Reset();

        _wolf1.SetTrigger(TriggerHelper.WalkAttack);
        _wolf2.SetTrigger(TriggerHelper.WalkAttack);
    }

    private void SpecialSkillEnemyHit()
    {
        _wolf1.PlayHitColorEffect();
        _wolf2.PlayHitColorEffect();

        _wolf1.SetTrigger(TriggerHelper.Stun1);
        _wolf2.SetTrigger(TriggerHelper.Stun2);
    }

    #endregion
}
