using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks to confirm the special offer: shows a still copy of the offer and its time left, and its
/// buy button takes the payment.
/// </summary>
public class ConfirmPurchaseOfferPopup : PopupBehaviour
{
    [SerializeField] private Transform _offerRoot;
    [SerializeField] private Text _txtCountDown;
    [SerializeField] private ShopBuyButton _buyButton;
    [SerializeField] private Button _btnClose;

    private Callback<bool> _onBuy;

    protected override void Awake()
    {
        base.Awake();
        _btnClose.onClick.AddListener(Close);
    }

    /// <summary>
    /// A failed payment leaves the popup open for another try.
    /// </summary>
    private void OnBuy(bool success)
    {
        _onBuy.SafeInvoke(success);
        if (success)
        {
            Close();
        }
    }

    public static void Create(GameObject owner, BuyData buyData, Callback<bool> onBuy, string countdownText)
    {
        var popup = PopupHelper.Open<ConfirmPurchaseOfferPopup>(SingletonScriptableObject<PrefabFactory>.Instance.ConfirmPurchaseOfferPopup, GameManager.MainCanvas.transform);
        Instantiate(owner, popup._offerRoot, false).GetComponent<Button>().interactable = false;
        popup._txtCountDown.text = countdownText;
        popup._onBuy = onBuy;
        popup._buyButton.Init(buyData, popup.OnBuy);
    }
}
