/*
 * Shows an animated loading label while twenty singleton assets are preloaded, then initializes
 * services and managers and opens the first scene. Each preload callback decrements a shared
 * counter. A coroutine polls that counter after a three-second floor and then runs Init, which
 * waits for cloud authentication before OnStart, which in turn waits for GameDataManager before
 * OnLoaded picks the scene.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    [SerializeField] private Text _loading;

    [SerializeField] private GameObject _managerPrefab;
    [SerializeField] private GameObject _soundManagerPrefab;

    /// <summary>
    /// Must equal the number of Preload calls queued in Awake (twenty); adding or removing one
    /// without updating this stalls loading or lets it start early.
    /// </summary>
    private int _remainingResourceCount = 20;
    private static readonly float ResourceDelayTime = 0.05f;
    private int _dotCount;
    private float _time;
    private static readonly float LoadingTextDelayTime = 0.5f;

    private void Awake()
    {
        var reporter = GameObject.Find("Reporter");
        if (reporter != null)
            Destroy(reporter);

        StartCoroutine(WaitForLoadResources());

        // Each preload is wrapped in a ResourceDelayTime delayed call, and the twenty calls are
        // combined into one sequence; all pass OnResourceLoaded, so the counter reaches zero only
        // after every asset reports back.
        var action = SequenceAction.Create(
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<SpriteFactory>.Preload("Factories", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<SkinFactory>.Preload("Factories", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<MissionSpriteFactory>.Preload("Factories", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<EffectFactory>.Preload("Factories", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<MaterialFactory>.Preload("Factories", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<PrefabFactory>.Preload("Factories", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () => { SingletonScriptableObject<ConfigFactory>.Preload("Configs", OnResourceLoaded); }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<BoosterConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<PlayerBulletConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<EconomicConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<EffectConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<PlayerConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                // This and ShopConfig below load from subfolders of Configs, while the other
                // assets use Factories or Configs directly.
                SingletonScriptableObject<PlayerLevelConfig>.Preload("Configs/Player", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<ShopInGameConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<ItemConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<ObstacleConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<MissionConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<UITransitionConfig>.Preload("Configs", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () =>
            {
                SingletonScriptableObject<ShopConfig>.Preload("Configs/Shop", OnResourceLoaded);
            }),
            DelayCallFuncAction.Create(ResourceDelayTime, () => { SingletonScriptableObject<ZoneConfig>.Preload("Configs", OnResourceLoaded); })
        );
        gameObject.PlayAction(action);
    }

    private void OnResourceLoaded()
    {
        // Decremented once per finished preload; a repeated callback would push the count below
        // zero, which still ends the polling loop.
        _remainingResourceCount--;
    }

    private IEnumerator WaitForLoadResources()
    {
        // Keeps the loading screen up for at least three seconds even if every asset loads sooner,
        // then polls every tenth of a second; if any callback never fires, Init is never reached.
        yield return new WaitForSeconds(3f);
        while (_remainingResourceCount > 0)
            yield return new WaitForSeconds(0.1f);
        Init();
    }

    private void Init()
    {
        FBHelper.Init();

        DOTween.Init();
        SingletonScriptableObject<PlayerConfig>.Instance.Init();

        CloudHelper.Init();

        // OnStart runs on either outcome of Authenticate, since the callback does not check
        // success.
        if (CloudHelper.Authenticated())
            OnStart();
        else
            CloudHelper.Authenticate(success =>
            {
                OnStart();
            });
    }

    private void OnStart()
    {
        Application.targetFrameRate = 60;

        // Both prefabs are created before game data loads; OnLoaded later initializes them through
        // Singleton<Manager> and Singleton<SoundManager>.
        Instantiate(_managerPrefab);
        Instantiate(_soundManagerPrefab);
        // OnLoaded is passed as the completion callback, so scene selection waits for the game
        // data.
        GameDataManager.Init(OnLoaded);
    }

    private void OnLoaded()
    {
        Singleton<Manager>.Instance.Init();
        Singleton<SoundManager>.Instance.Init();

        // A first launch shows the story and clears the flag; otherwise an UnlockShop of zero or
        // less starts stage 1, 1 directly, and any positive value opens stage selection.
        if (GamePrefs.FirstTime)
        {
            TransitionManager.LoadStory();
            GamePrefs.FirstTime = false;
        }
        else if (GamePrefs.UnlockShop <= 0)
        {
            StageSelection.PlayStage(1, 1);
        }
        else
        {
            TransitionManager.LoadStageSelection();
        }
    }


    void Update()
    {
        // Accumulates frame time so the label changes every LoadingTextDelayTime (0.5 s)
        // regardless of frame rate.
        _time += Time.deltaTime;

        if (_time >= LoadingTextDelayTime)
        {
            // Cycles 1, 2, 3, 1; the count starts at 0, so the first tick after half a second
            // shows one dot.
            if (_dotCount == 3)
                _dotCount = 1;
            else
                _dotCount++;

            if (_dotCount == 1)
                _loading.text = "loading.";
            else if (_dotCount == 2)
                _loading.text = "loading..";
            else
                _loading.text = "loading...";

            // Resetting to zero drops any overshoot, so a tick at 0.52 s is followed by the next
            // one 0.5 s later, at about 1.02 s, rather than at 1.0 s.
            _time = 0;
        }
    }
}
