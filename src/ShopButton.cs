/*
 * Drives the shop button's badge and animation from the counts in ShopNotificationManager.
 * Construct hides the button while the shop unlock value is at most 1, wires the click, refreshes
 * the counts and subscribes to ShopNotificationUpdated. Each refresh picks the highest nonzero
 * tier and shows its count. OnDestroy removes the subscription.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
    private enum State { Idle, Low, Normal, High }
    [SerializeField]
    private Text _txtNotificationCount;
    [SerializeField]
    private Image _imgNotification;

    private Animator _animator;
    private Button _button;
    private State _state;

    public Button Button { get { return _button; } }

    public void Construct(Callback onClick)
    {
        if (GamePrefs.UnlockShop <= 1)
            gameObject.SetActive(false);

        _animator = GetComponent<Animator>();
        _button = GetComponent<Button>();
        _button.onClick.AddListener(() => { onClick.SafeInvoke(); });
        // Update broadcasts its event before the listener below is added, so CheckNotification
        // must also be called directly here.
        ShopNotificationManager.Update();
        CheckNotification();
        Messenger.AddListener(EventID.ShopNotificationUpdated, CheckNotification);
    }

    public void PlayUnlockNew(Callback onComplete)
    {
        gameObject.SetActive(true);
        float delay = _animator.GetLength("Unlock");
        // Calls onComplete and refreshes the badge 0.3 s after the delay read from the animator
        // for "Unlock".
        DOVirtual.DelayedCall(delay + 0.3f, () =>
        {
            onComplete.SafeInvoke();
            CheckNotification();
        });
        _animator.Play(HashDictionary.Unlock);
    }

    private void CheckNotification()
    {
        try
        {
            // A hidden button skips the refresh; OnEnable runs it again when the button is shown.
            if (!gameObject.activeInHierarchy)
                return;

            int numNotification = 0;
            // Each test assigns before comparing, so numNotification ends as the chosen tier's
            // count, or 0 when all three tiers are empty.
            if ((numNotification = ShopNotificationManager.NumNotificationHigh) > 0)
                _state = State.High;
            else
            if ((numNotification = ShopNotificationManager.NumNotificationNormal) > 0)
                _state = State.Normal;
            else
            if ((numNotification = ShopNotificationManager.NumNotificationLow) > 0)
                _state = State.Low;
            else
                _state = State.Idle;

            UpdateUI(numNotification);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

    private void UpdateUI(int numNotification = 0)
    {
        // The badge hides at zero. Only the Low and Normal states swap its icon.
        _imgNotification.gameObject.SetActive(numNotification > 0);
        _txtNotificationCount.text = numNotification.ToString();
        switch (_state)
        {
            case State.Idle:
                _animator.Play(HashDictionary.Idle);
                break;
            case State.Low:
                _animator.Play(HashDictionary.Normal);
                _imgNotification.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconNotificationLow;
                break;
            case State.Normal:
                _animator.Play(HashDictionary.Normal);
                _imgNotification.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconNotificationNormal;
                break;
            case State.High:
                _animator.Play(HashDictionary.Special);
                break;
        }
    }

    private void OnEnable()
    {
        // OnEnable can run before Construct has set the animator; the check is skipped until then.
        if (_animator == null)
        {
            return;
        }
        CheckNotification();
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener(EventID.ShopNotificationUpdated, CheckNotification);
    }
}
