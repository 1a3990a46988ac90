/// <summary>
/// Product ID strings passed to Unity IAP and matched against purchase events.
/// </summary>
public static class ProductID
{
	public static readonly string GemPackage1 = "gempackage1";
	public static readonly string GemPackage2 = "gempackage2";
	public static readonly string GemPackage3 = "gempackage3";
	public static readonly string GemPackage4 = "gempackage4";
	public static readonly string GemPackage5 = "gempackage5";
	public static readonly string GemPackage6 = "gempackage6";
	public static readonly string GemPackage7 = "gempackage7";
	public static readonly string CoinPackage1 = "coinpackage1";
	public static readonly string StarPackage1 = "starpackage1";
}

/// <summary>
/// Holds four purchase flags that Construt sets together. The fields are public, so they can also
/// be written directly, while the properties only read them.
/// </summary>
public static class ProductIDHelper
{
	#region Fields
	public static bool _isNoEnforedAdsPurchased;
	public static bool _isNoVideoRewardPurchased;
	public static bool _isDoubleCoinPurchased;
	public static bool _isContinuePurchased;
	#endregion

	#region Properties
	public static bool IsNoEnforedAdsPurchased { get { return _isNoEnforedAdsPurchased; } }
	public static bool IsNoVideoRewardPurchased { get { return _isNoVideoRewardPurchased; } }
	public static bool IsDoubleCoinPurchased { get { return _isDoubleCoinPurchased; } }
	public static bool IsContinuePurchased { get { return _isContinuePurchased; } }
	#endregion

	#region Public
	/// <summary>
	/// Each argument sets the flag in the same position, e.g. isDoubleCoin sets
	/// _isDoubleCoinPurchased.
	/// </summary>
	public static void Construt(bool isEnforedAds, bool isVideoReward, bool isDoubleCoin, bool isContinue)
	{
		_isNoEnforedAdsPurchased = isEnforedAds;
		_isNoVideoRewardPurchased = isVideoReward;
		_isDoubleCoinPurchased = isDoubleCoin;
		_isContinuePurchased = isContinue;
	}
	#endregion
}
