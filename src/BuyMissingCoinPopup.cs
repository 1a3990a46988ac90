using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sells exactly the coins the player is short of, for gems; onDone runs when it closes, bought or
/// not.
/// </summary>
public class BuyMissingCoinPopup : PopupBehaviour
{
    [SerializeField] private Text _txtCoin;
    [SerializeField] private ShopBuyButton _buyButton;
    [SerializeField] private Button _btnClose;

    private int _coin;

    protected override void Awake()
    {
        base.Awake();
        _btnClose.onClick.AddListener(Close);
    }

    private void OnBuy(bool success)
    {
        if (success)
        {
            Manager.AddCoinDirect(_coin);
            Close();
        }
    }

    public static void Create(int coin, Callback onDone)
    {
        var popup = PopupHelper.Open<BuyMissingCoinPopup>(SingletonScriptableObject<PrefabFactory>.Instance.BuyMissingCoinPopup, GameManager.MainCanvas.transform);
        popup._coin = coin;
        popup._txtCoin.text = coin.ToPriceString();
        // Whole gems at Configs.CoinsPerGem, rounded up so the coins are fully paid for.
        popup._buyButton.Init(new BuyData(BuyType.Gem, Mathf.CeilToInt((float)coin / Configs.CoinsPerGem)), popup.OnBuy);
        popup.OnClosed += onDone;
    }
}
