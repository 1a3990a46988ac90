/*
 * Game-wide singleton that starts services in Init and forwards analytics to Firebase. It reacts
 * to application pause, resume and quit, grants rewards for IAP purchases, and holds ad timing
 * values from Firebase Remote Config. It also exposes static helpers for popups, cancelling UI
 * touches and adding currency with broadcast events. Init must be called to set the remote config
 * defaults and register the IAP and scene-unload handlers. Update ticks KeyManager and
 * FreeGemSpawner every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Manager : Singleton<Manager>
{
	private static readonly string Join2Format = "{0}_{1}";
	private static readonly string Join3Format = "{0}_{1}_{2}";

	public static void LogEvent(string name)
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent(name);
	}

	public static void LogEvent(string name, string parameterName, string parameterValue)
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent(name, parameterName, parameterValue);
	}

	public static void LogEvent(string name, params Firebase.Analytics.Parameter[] parameters)
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent(name, parameters);
	}

	/// <summary>
	/// These overloads send a single name/value pair, joining names and values with underscores.
	/// For example, ("level", "5", "stage", 3) logs parameter "level_stage" with value "5_3".
	/// </summary>
	public static void LogEvent(string name, string paraName1, string paraValue1, string paraName2, int paraValue2)
	{
		LogEvent(name, string.Format(Join2Format, paraName1, paraName2), string.Format(Join2Format, paraValue1, paraValue2));
	}

	public static void LogEvent(string name, string paraName1, int paraValue1, string paraName2, string paraValue2)
	{
		LogEvent(name, string.Format(Join2Format, paraName1, paraName2), string.Format(Join2Format, paraValue1, paraValue2));
	}

	public static void LogEvent(string name, string paraName1, string paraValue1, string paraName2, string paraValue2)
	{
		LogEvent(name, string.Format(Join2Format, paraName1, paraName2), string.Format(Join2Format, paraValue1, paraValue2));
	}

	public static void LogEvent(string name, string paraName1, string paraValue1, string paraName2, int paraValue2, string paraName3, int paraValue3)
	{
		LogEvent(name, string.Format(Join3Format, paraName1, paraName2, paraName3), string.Format(Join3Format, paraValue1, paraValue2, paraValue3));
	}

	private bool _isStarted;
	private bool _isPaused;

	/// <summary>
	/// Remote config defaults are set before PlayerConfig updates, and the scene handler is added
	/// last. A second call would subscribe OnSceneUnloaded twice.
	/// </summary>
	public void Init()
	{
		GamePrefs.Init();

		StageInfo.LoadAll();

		InitRemoteConfig();

		SingletonScriptableObject<PlayerConfig>.Instance.UpdateConfig();

		FreeGemSpawner.Init();
		StageDataManager.Init();
		MissionManager.Init();

		AdsManager.Init();

		PCInfo.Init();

		InitIAP();

		SceneManager.sceneUnloaded += OnSceneUnloaded;
	}

	private void Start()
	{
	}

	private void Update()
	{
		KeyManager.Update();
		FreeGemSpawner.Update();
	}

	/// <summary>
	/// After every scene unload, PCInfo base and bonus values are rebuilt and Messenger is cleared.
	/// </summary>
	private void OnSceneUnloaded(Scene scene)
	{
		PCInfo.ConstructBase();
		PCInfo.ConstructBonus();

		Messenger.Clear();
	}

	/// <summary>
	/// _isPaused holds the previous status. A false that follows a true runs the resume work. A
	/// false with no prior pause counts as the first start, and _isStarted makes OnApplicationStart
	/// fire only once.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			GameDataManager.OnApplicationPause();
			UserTracker.OnApplicationPause();
		}
		else
		{
			if (_isPaused)
			{
				IAPStoreListener.LazyInit();
				FBHelper.ActivateApp();
				GameDataManager.OnApplicationResume();
				UserTracker.OnApplicationResume();
			}
			else
			{
				if (!_isStarted)
				{
					_isStarted = true;
					UserTracker.OnApplicationStart();
				}
			}
		}
		_isPaused = pauseStatus;
	}

	private void OnApplicationQuit()
	{
		UserTracker.OnApplicationQuit();
		GameDataManager.SaveLocal();
	}

	/// <summary>
	/// The store's price string is preferred. The fallback formats GetPrice() as dollars with two
	/// decimals, so 1.5 becomes "$1.50".
	/// </summary>
	public static string GetPriceString(string productID)
	{
		var priceString = IAPStoreListener.Instance.GetPriceString(productID);
		if (!string.IsNullOrEmpty(priceString))
		{
			return priceString;
		}

		return string.Format("${0:0.00}", productID.GetPrice());
	}

	public static void BuyProduct(string productID)
	{
		IAPStoreListener.Instance.BuyProduct(productID);
	}

	public static void RestorePurchases()
	{
		IAPStoreListener.Instance.RestorePurchases();
	}

	private void InitIAP()
	{
		// The purchase listener is registered before the store listener initializes.
		Messenger.AddListener<string>(EventID.IAPPurchased, OnIAPPurchased, true);
		IAPStoreListener.Init();
	}

	/// <summary>
	/// Checks the id against the gem, coin and star packs and grants the first match in each list.
	/// An id that matches nothing grants nothing but still saves.
	/// </summary>
	private void OnIAPPurchased(string id)
	{
		ShopMiscConfig miscConfig = SingletonScriptableObject<ShopConfig>.Instance.MiscConfig;

		var gems = miscConfig.GemPacks;
		for (int i = 0; i < gems.Length; i++)
		{
			if (gems[i].BuyData.ProductID == id)
			{
				GamePrefs.Gem += gems[i].Value;
				break;
			}
		}

		var coins = miscConfig.CoinPacks;
		for (int i = 0; i < coins.Length; i++)
		{
			if (coins[i].BuyData.ProductID == id)
			{
				GamePrefs.Coin += coins[i].Value;
				break;
			}
		}

		var stars = miscConfig.StarPacks;
		for (int i = 0; i < stars.Length; i++)
		{
			if (stars[i].BuyData.ProductID == id)
			{
				PCInfo.AddStar(stars[i].Value);
				break;
			}
		}

		GameDataManager.SaveLocal();
	}

	#region Ads Remote Config

	/// <summary>
	/// Values are in seconds: 20, 1 and 5 minutes. They match the InitRemoteConfig defaults and
	/// stay in use until a fetch succeeds.
	/// </summary>
	private static float _startCoolDown = 20 * 60f;
	public static float StartCoolDown
	{
		get { return _startCoolDown; }
	}

	private static float _minCoolDown = 1 * 60;
	public static float MinCoolDown
	{
		get { return _minCoolDown; }
	}

	private static float _stageUnlockMinus = 5 * 60;
	public static float StageUnlockMinus
	{
		get { return _stageUnlockMinus; }
	}

	private static string _adsNetwork = "admob";
	public static string AdsNetwork
	{
		get { return _adsNetwork; }
	}

	public static void InitRemoteConfig()
	{
		Dictionary<string, object> defaults = new Dictionary<string, object>();
		defaults.Add("ads_stageUnlockMinus", 5 * 60f);
		defaults.Add("ads_minCoolDown", 1 * 60f);
		defaults.Add("ads_startCoolDown", 20 * 60f);
		defaults.Add("ads_network", "admob");
		Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);
	}

	public static void FetchAdsConfig(Callback<bool> completionHandler)
	{
		if (Helper.IsOnline())
		{
			// A zero cache expiry asks for fresh values on every call.
			var fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
			// The continuation runs on the default task scheduler, so completionHandler may run
			// off Unity's main thread.
			fetchTask.ContinueWith(task =>
			{
				if (task.IsCanceled || task.IsFaulted)
				{
					// A cancelled or faulted fetch reports false and leaves the current values in
					// place.
					completionHandler.SafeInvoke(false);
					Debug.Log("Fetching data failed");
				}
				else
				{
					Debug.Log("Fetching data completed");
					Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
					UpdateProperties();
					completionHandler.SafeInvoke(true);
				}
			});
		}
		else
		{
			completionHandler.SafeInvoke(false);
		}
	}

	private static void UpdateProperties()
	{
		_startCoolDown = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_startCoolDown").DoubleValue;
		_minCoolDown = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_minCoolDown").DoubleValue;
		_stageUnlockMinus = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_stageUnlockMinus").DoubleValue;
		_adsNetwork = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_network").StringValue;
	}

	#endregion

	#region Popup

	public static void ShowMessage(string message, Callback callback = null)
	{
		MessagePopup.CreateMessage(message, callback);
	}

	public static void ShowMessage(string title, string message, string buttonText, Callback callback, bool cancelEnabled = false)
	{
		MessagePopup.CreateMessageWithTitle(title, message, buttonText, callback, cancelEnabled);
	}

	public static void ShowConfirm(string message, Callback<bool> callback)
	{
		MessagePopup.CreateConfirm(message, callback, true);
	}

	public static void ShowBuyCoinPopup(int buyValue = 0)
	{
		if (ShopManager.Instance == null)
		{
			return;
		}

		// The shortfall is passed to pick a pack: needing 500 coins while holding 200 gives 300.
		// Nothing happens when no shop exists.
		ShopManager.Instance.FocusMisc(ShopMisc.Group.Coin, ShopManager.ShopMisc.GetRightPackIndex(buyValue - GamePrefs.Coin, ShopMisc.Group.Coin));
	}

	public static void ShowBuyGemPopup(int buyValue = 0)
	{
		if (ShopManager.Instance == null)
		{
			return;
		}

		ShopManager.Instance.FocusMisc(ShopMisc.Group.Gem, ShopManager.ShopMisc.GetRightPackIndex(buyValue - GamePrefs.Gem, ShopMisc.Group.Gem));
	}

	public static void ShowBuyStarPopup()
	{
		if (ShopManager.Instance == null)
		{
			return;
		}

		ShopManager.Instance.FocusMisc(ShopMisc.Group.Star, 0);
	}

	#endregion

	public static void CancelTouches()
	{
		// On touch input every touch that has not ended or been cancelled is cancelled. With no
		// touches, only the frame the left mouse button goes down counts.
		var count = Input.touchCount;
		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
				{
					continue;
				}

				CancelTouch(touch.position, touch.fingerId);
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			CancelTouch(Input.mousePosition);
		}
	}

	/// <summary>
	/// The default pointerId of -1 means the mouse in Unity's IsPointerOverGameObject.
	/// </summary>
	static void CancelTouch(Vector3 position, int pointerId = -1)
	{
		if (EventSystem.current.IsPointerOverGameObject(pointerId))
		{
			var hits = new List<RaycastResult>();
			var data = new PointerEventData(EventSystem.current);
			data.position = position;
			// Every UI hit under the point is raycast. The nearest ICancelHandler on or above each
			// hit receives OnCancel, so a handler shared by several hits gets several calls.
			EventSystem.current.RaycastAll(data, hits);

			var count = hits.Count;
			for (int i = 0; i < count; i++)
			{
				var cancelHandler = hits[i].gameObject.GetComponentInParent<ICancelHandler>();
				if (cancelHandler != null)
				{
					cancelHandler.OnCancel(data);
				}
			}
		}
	}

	#region Add Item

	/// <summary>
	/// Each Add method changes the stored balance first and then broadcasts. The Pos variants also
	/// pass a world position to listeners.
	/// </summary>
	public static void AddCoinDirect(int coin)
	{
		GamePrefs.Coin += coin;
		Messenger.Broadcast<int>(EventID.AddCoinDirect, coin);
	}

	public static void AddCoinPos(int coin, Vector3 pos)
	{
		GamePrefs.Coin += coin;
		Messenger.Broadcast<int, Vector3>(EventID.AddCoinPos, coin, pos);
	}

	public static void AddGemDirect(int gem)
	{
		GamePrefs.Gem += gem;
		Messenger.Broadcast<int>(EventID.AddGemDirect, gem);
	}

	public static void AddGemPos(int gem, Vector3 pos)
	{
		GamePrefs.Gem += gem;
		Messenger.Broadcast<int, Vector3>(EventID.AddGemPos, gem, pos);
	}

	public static void AddBoosterPos(int count, Booster type, Vector3 pos)
	{
		GamePrefs.AddTotalBooster(type, count);
		Messenger.Broadcast<int, Booster, Vector3>(EventID.AddBoosterPos, count, type, pos);
	}

	public static void AddBoosterDirect(int count, Booster type)
	{
		GamePrefs.AddTotalBooster(type, count);
		Messenger.Broadcast<int, Booster>(EventID.AddBoosterDirect, count, type);
	}

	#endregion
}
