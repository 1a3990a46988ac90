/*
 * Shows a price on a shop button and carries out a purchase in coins, gems, real-money IAP, a
 * rewarded video or for free, reporting the outcome through the callback given to Init. Init
 * subscribes to the Messenger events that fit the price type: coin or gem changes recolor the
 * price, while IAP events refresh the price, show and remove a loading object, and deliver the
 * purchase result. OnDestroy removes those same subscriptions, and Init calls it first so that
 * re-initializing drops the listeners of the previous BuyData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopBuyButton : MonoBehaviour
{
	/// <summary>
	/// Price text color used when the player's stored balance is below the price.
	/// </summary>
	private static readonly Color CantBuyColor = new Color(254 / 255f, 79 / 255f, 1 / 255F);

	[SerializeField]
	[Header("UI Reference")]

	private Image _icon;

	public Image Icon
	{
		get
		{
			return _icon;
		}
	}

	[SerializeField] private Text _text;

	public Text Text
	{
		get
		{
			return _text;
		}
	}

	
	private BuyData _buyData;
	private Callback<bool> _buyCallback;
	private GameObject _loadingObj;

	public void Init(BuyData buyData, Callback<bool> buyCallback = null)
	{
		// Runs before _buyData is replaced, because OnDestroy unsubscribes according to the old
		// price type.
		OnDestroy();

		this._buyData = buyData;
		this._buyCallback = buyCallback;
		switch (_buyData.Type)
		{
			case BuyType.Coin:
				_icon.transform.parent.gameObject.SetActive(true);
				_icon.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconCoin;
				_text.text = _buyData.Coin.ToPriceString();

				Messenger.AddListener<int>(EventID.CoinChanged, OnCoinChanged);
				// Colors the price once now; later balance changes arrive through CoinChanged.
				OnCoinChanged(GamePrefs.Coin);
				break;

			case BuyType.IAP:
				_icon.transform.parent.gameObject.SetActive(false);
				_text.text = Manager.GetPriceString(buyData.ProductID);
				_text.color = Color.white;

				//Buy Button and IAP Event Listener.
				Messenger.AddListener(EventID.IAPInitialized, OnIAPInitialized);
				Messenger.AddListener<string>(EventID.IAPPurchased, OnIAPSuccess);
				Messenger.AddListener<string>(EventID.IAPPurchaseFailed, OnIAPFail);
				Messenger.AddListener(EventID.IAPStart, OnIAPStart);
				Messenger.AddListener(EventID.IAPFinish, OnIAPFinish);
				break;

			case BuyType.Gem:
				_icon.transform.parent.gameObject.SetActive(true);
				_icon.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconGem;
				_text.text = _buyData.Gem.ToPriceString();

				Messenger.AddListener<int>(EventID.GemChanged, OnGemChanged);
				OnGemChanged(GamePrefs.Gem);
				break;
		}

		// With no callback the click is left unwired, so the owner must handle clicks itself, as
		// ShopOfferButton does by passing null.
		if(_buyCallback != null)
		{
			GetComponent<Button>().onClick.RemoveAllListeners();
			GetComponent<Button>().onClick.AddListener(Buy);
		}
	}

	/// <summary>
	/// Coin and gem purchases settle at once: either the balance is deducted and the callback gets
	/// true, or a top-up popup opens and it gets false. An IAP only starts the store purchase here,
	/// and its result comes later through OnIAPSuccess or OnIAPFail.
	/// </summary>
	private void Buy()
	{
		switch(_buyData.Type)
		{
			case BuyType.IAP:
				if (!Helper.IsOnline())
				{
					MessagePopup.CreateMessage("No internet connection!", null);
					return;
				}

				Manager.BuyProduct(_buyData.ProductID);
				// Broadcasting IAPStart reaches every subscribed IAP button, and each of them
				// spawns a loading object under its parent.
				Messenger.Broadcast(EventID.IAPStart);
				break;
			case BuyType.Gem:
				if (GamePrefs.Gem >= _buyData.Gem)
				{
					Manager.AddGemDirect(-_buyData.Gem);
					_buyCallback.SafeInvoke(true);
				}
				else
				{
					Manager.ShowBuyGemPopup(_buyData.Gem);
					_buyCallback.SafeInvoke(false);
				}
				break;
			case BuyType.Coin:
				if(GamePrefs.Coin >= _buyData.Coin)
				{
					Manager.AddCoinDirect(-_buyData.Coin);
					_buyCallback.SafeInvoke(true);
				}
				else
				{
					Manager.ShowBuyCoinPopup(_buyData.Coin);
					_buyCallback.SafeInvoke(false);
				}
				break;
			case BuyType.Free:
				_buyCallback.SafeInvoke(true);
				break;
			case BuyType.Video:
				AdsManager.ShowRewardedVideo((VideoAdsResult result) =>
				{
					switch(result)
					{
						case VideoAdsResult.Canceled:
						// Results not listed here leave the callback uncalled.
						case VideoAdsResult.NotReady: _buyCallback.SafeInvoke(false); break;
						case VideoAdsResult.Rewarded: _buyCallback.SafeInvoke(true); break;
					}
				}, showNotReadyMessage:false);
				break;
		}
	}

	public bool IsAffordable()
	{
		return _buyData.CanBuy;
	}

	/// <summary>
	/// Opens the matching top-up popup for coin or gem prices; other price types do nothing.
	/// </summary>
	public void SolveAffordable()
	{
		switch(_buyData.Type)
		{
			case BuyType.Coin: Manager.ShowBuyCoinPopup(_buyData.Coin); break;
			case BuyType.Gem: Manager.ShowBuyGemPopup(_buyData.Gem); break;
		}
	}


	private void OnIAPStart()
	{
		_loadingObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopLoadingObj.CreateLocal(transform.parent);
	}

	private void OnIAPFinish()
	{
		if(_loadingObj != null)
		{
			Destroy(_loadingObj);
		}
	}

	private void OnIAPInitialized()
	{
		_text.text = Manager.GetPriceString(_buyData.ProductID);
	}

	private void OnIAPSuccess(string productID)
	{
		// Purchase events reach every IAP button, so each one reacts only to its own product ID.
		if(productID == _buyData.ProductID)
		{
			_buyCallback.SafeInvoke(true);
		}
	}

	private void OnIAPFail(string productID)
	{
		if (productID == _buyData.ProductID)
		{
			_buyCallback.SafeInvoke(false);
		}
	}

	private void OnCoinChanged(int coin)
	{
		// Compares against the stored balance in GamePrefs rather than the event argument.
		if (_buyData.Coin <= GamePrefs.Coin) _text.color = Color.white;
		else _text.color = CantBuyColor;
	}

	private void OnGemChanged(int gem)
	{
		if (_buyData.Gem <= GamePrefs.Gem) _text.color = Color.white;
		else _text.color = CantBuyColor;
	}

	private void OnDestroy()
	{
		if (_buyData == null) return;

		switch (_buyData.Type)
		{
			case BuyType.Coin:
				Messenger.RemoveListener<int>(EventID.CoinChanged, OnCoinChanged);
				break;

			case BuyType.Gem:
				Messenger.RemoveListener<int>(EventID.GemChanged, OnGemChanged);
				break;

			case BuyType.IAP:
				Messenger.RemoveListener<string>(EventID.IAPPurchased, OnIAPSuccess);
				Messenger.RemoveListener<string>(EventID.IAPPurchaseFailed, OnIAPFail);
				Messenger.RemoveListener(EventID.IAPInitialized, OnIAPInitialized);
				Messenger.RemoveListener(EventID.IAPStart, OnIAPStart);
				Messenger.RemoveListener(EventID.IAPFinish, OnIAPFinish);
				break;
		}
	}
}
