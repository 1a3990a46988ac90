/*
 * Registers nine consumable products with Unity IAP and relays store results as Messenger events.
 * The single instance is created on first use or by Init, and purchasing starts only when
 * Helper.IsOnline is true. LazyInit retries later. OnInitialized stores the controller and caches
 * localized prices that GetPriceString reads. Buying and restoring do nothing until initialization
 * has completed.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPStoreListener : IStoreListener
{
	#region Constants
	/// <summary>
	/// Store product IDs; each one is added under the same ID for the Apple App Store and Google
	/// Play.
	/// </summary>
	private static readonly string kProductNameGemPackage1 = "gempackage1";
	private static readonly string kProductNameGemPackage2 = "gempackage2";
	private static readonly string kProductNameGemPackage3 = "gempackage3";
	private static readonly string kProductNameGemPackage4 = "gempackage4";
	private static readonly string kProductNameGemPackage5 = "gempackage5";
	private static readonly string kProductNameGemPackage6 = "gempackage6";
	private static readonly string kProductNameGemPackage7 = "gempackage7";
	private static readonly string kProductNameCoinPackage1 = "coinpackage1";
	private static readonly string kProductNameStarPackage1 = "starpackage1";
	#endregion

	#region Fields
	private static IAPStoreListener _instance;
	/// <summary>
	/// Set when purchasing initialization was started, not when it succeeded.
	/// </summary>
	private static bool _isInitialized;

	private IStoreController _storeController;
	private IExtensionProvider _extensionProvider;
	private Dictionary<string, string> _priceStrings;
	#endregion

	#region Properties
	public static IAPStoreListener Instance
	{
		get
		{
			// Creating the instance also tries to start purchasing.
			if (_instance == null)
				CreateIAPStoreListenerInstance();

			return _instance;
		}
	}
	#endregion

	#region Static
	public static void Init()
	{
		if (_instance == null)
			CreateIAPStoreListenerInstance();
	}

	public static void LazyInit()
	{
		// Retries only when the instance exists and an earlier attempt did not start, e.g. because
		// the device was offline.
		if (!_isInitialized && _instance != null)
			_isInitialized = InitializePurchasing();
	}

	private static void CreateIAPStoreListenerInstance()
	{
		_instance = new IAPStoreListener();
		_isInitialized = InitializePurchasing();
	}

	private static bool InitializePurchasing()
	{
		if (!Helper.IsOnline())
			return false;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(ProductID.GemPackage1, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage1));
		builder.AddProduct(ProductID.GemPackage2, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage2));
		builder.AddProduct(ProductID.GemPackage3, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage3));
		builder.AddProduct(ProductID.GemPackage4, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage4));
		builder.AddProduct(ProductID.GemPackage5, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage5));
		builder.AddProduct(ProductID.GemPackage6, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage6));
		builder.AddProduct(ProductID.GemPackage7, ProductType.Consumable, GetStoreIDs(kProductNameGemPackage7));
		builder.AddProduct(ProductID.CoinPackage1, ProductType.Consumable, GetStoreIDs(kProductNameCoinPackage1));
		builder.AddProduct(ProductID.StarPackage1, ProductType.Consumable, GetStoreIDs(kProductNameStarPackage1));

		// Initialization completes asynchronously through OnInitialized or OnInitializeFailed on
		// the instance.
		UnityPurchasing.Initialize(_instance, builder);
		return true;
	}

	private static IDs GetStoreIDs(string productName)
	{
		IDs ids = new IDs();
		ids.Add(productName, AppleAppStore.Name);
		ids.Add(productName, GooglePlay.Name);
		return ids;
	}
	#endregion

	#region Public
	public Product GetProduct(string productID)
	{
		// Null until the store has initialized.
		if (_storeController != null && _storeController.products != null)
			return _storeController.products.WithID(productID);

		return null;
	}

	public string GetPriceString(string productID)
	{
		// Prices are cached once in OnInitialized, so this returns null before then or for an
		// unknown ID.
		if (_priceStrings != null && _priceStrings.ContainsKey(productID))
			return _priceStrings[productID];

		return null;
	}

	public void BuyProduct(string productID)
	{
		if (IsInitialized())
		{
			Product product = _storeController.products.WithID(productID);
			// Silently skips unknown or unavailable products; the result arrives through
			// ProcessPurchase or OnPurchaseFailed.
			if (product != null && product.availableToPurchase)
				_storeController.InitiatePurchase(product);
		}
	}

	public void RestorePurchases()
	{
		if (IsInitialized())
		{
			// Restore runs only on iPhone and macOS players, and its result callback ignores the
			// outcome.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				IAppleExtensions apple = _extensionProvider.GetExtension<IAppleExtensions>();
				apple.RestoreTransactions(result => { });
			}
		}
	}

	public override string ToString()
	{
		// Returns one line per product as title-description-price, an empty string if there are
		// none, and null before initialization.
		if (_storeController != null && _storeController.products != null)
		{
			Product[] products = _storeController.products.all;
			int count = products.Length;

			if (count == 0)
				return string.Empty;

			if (count == 1)
				return products[0].ToString2();

			StringBuilder builder = new StringBuilder(products[0].ToString2());
			for (int i = 1; i < count; ++i)
			{
				builder.AppendLine();
				builder.Append(products[i].ToString2());
			}

			return builder.ToString();
		}

		return null;
	}
	#endregion

	#region Private
	private bool IsInitialized()
	{
		return _storeController != null && _extensionProvider != null;
	}
	#endregion

	#region IStoreListener
	void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extension)
	{
		_storeController = controller;
		_extensionProvider = extension;

		if (_storeController != null && _storeController.products != null)
		{
			Product[] products = _storeController.products.all;
			int count = products.Length;

			// The dictionary maps each product ID to its localized price string.
			_priceStrings = new Dictionary<string, string>(count);
			for (int i = 0; i < count; ++i)
			{
				Product product = products[i];
				_priceStrings.Add(product.GetID(), product.metadata.localizedPriceString);
			}
		}

		Messenger.Broadcast(EventID.IAPInitialized);
	}

	void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
	{
	}

	PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs args)
	{
		Product product = args.purchasedProduct;
		Messenger.Broadcast<string>(EventID.IAPPurchased, product.GetID());
		Messenger.Broadcast(EventID.IAPFinish);
		// Complete tells Unity IAP the purchase is finished, after the purchased event and
		// IAPFinish have been broadcast.
		return PurchaseProcessingResult.Complete;
	}

	void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Messenger.Broadcast<string>(EventID.IAPPurchaseFailed, product.GetID());
		// IAPFinish follows both success and failure, so listeners can close their purchase state
		// either way.
		Messenger.Broadcast(EventID.IAPFinish);
	}
	#endregion
}

public static class ExtentionMethods
{
	public static string GetID(this Product product)
	{
		return product.definition.id;
	}

	public static string ToString2(this Product product)
	{
		ProductMetadata metadata = product.metadata;
		return string.Format("{0}-{1}-{2}", metadata.localizedTitle, metadata.localizedDescription, metadata.localizedPriceString);
	}
}
