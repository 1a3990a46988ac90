/*
 * A shop entry that shows an icon, creates its own buy button and forwards purchase results and
 * taps to callbacks supplied by the shop. Init must run before LockItem, UnlockItem or OnBuy,
 * since they use the buy button it creates. Consumable entries get a value label, while
 * non-consumable ones swap the buy button for a "Purchased" marker once bought. A lock overlay
 * hides the buy button, drops purchase results and shakes when the entry is tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopMiscButton : ShopBaseButton
{
    private static readonly string StrPurchased = "Purchased";

    [SerializeField] private Image _icon;

    private Callback<bool> _buyCallback;
    private Callback _selectCallback;
    private GameObject _buyButton;
    private GameObject _lockObj;
    private bool _consumable = true;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnSelect);
    }

    public void Init(BuyData buyData, Callback<bool> buyCallback, Callback selectCallback, Sprite icon, bool consumable = true)
    {
        _icon.sprite = icon;
        _buyCallback = buyCallback;
        _selectCallback = selectCallback;
        _consumable = consumable;
        _buyButton = PrefabFactory.Instance.ShopBuyButton.CreateLocal(transform);
        _buyButton.GetComponent<ShopBuyButton>().Init(buyData, OnBuy);
    }

    public void InitConsumable(BuyData buyData, Callback<bool> buyCallback, Callback selectCallback, Sprite icon, int value)
    {
        Init(buyData, buyCallback, selectCallback, icon);
        PrefabFactory.Instance.ShopValueText.CreateLocal(_icon.transform).GetComponent<Text>().text = value.ToPriceString();
    }

    public void InitNonConsumable(BuyData buyData, Callback<bool> buyCallback, Callback selectCallback, Sprite icon, bool startValue)
    {
        Init(buyData, buyCallback, selectCallback, icon, false);
        // Replays the saved ownership through OnBuy, so an item that is already owned shows as
        // purchased and its callback runs with true.
        OnBuy(startValue);
    }

    public void LockItem()
    {
        if(_lockObj == null)
        {
            _buyButton.gameObject.SetActive(false);
            _lockObj = PrefabFactory.Instance.ShopLockObj.CreateLocal(transform);
        }
    }

    public void UnlockItem()
    {
        if(_lockObj != null)
        {
            _buyButton.gameObject.SetActive(true);
            Destroy(_lockObj);
        }
    }


    private void OnBuy(bool success)
    {
        // While locked, results are dropped and the shop's callback is not invoked.
        if(_lockObj != null)
        {
            return;
        }
        if(success)
        {
            if(!_consumable && _buyButton != null)
            {
                Destroy(_buyButton);
                PrefabFactory.Instance.ShopActionFinishedButton.CreateLocal(transform).GetComponentInChildren<Text>().text = StrPurchased;
            }
        }
        _buyCallback.SafeInvoke(success);
    }

    private void OnSelect()
    {
        _selectCallback.SafeInvoke();
        ShopManager.Instance.FocusItem(transform);
        if(_lockObj != null)
        {
            _lockObj.GetComponent<ButtonShake>().ManualShake();
        }
    }
}
