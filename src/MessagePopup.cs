using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message with an OK button, or a question with OK and cancel; the answer is passed on once
/// the popup has closed.
/// </summary>
public class MessagePopup : PopupBehaviour
{
    [SerializeField] private Text _txtTitle;
    [SerializeField] private Text _txtMessage;
    [SerializeField] private Button _btnOk;
    [SerializeField] private Text _txtOk;
    [SerializeField] private Button _btnCancel;

    private Callback<bool> _callback;
    private bool _answer;

    protected override void Awake()
    {
        base.Awake();
        _btnOk.onClick.AddListener(() => Answer(true));
        _btnCancel.onClick.AddListener(() => Answer(false));
    }

    private void Answer(bool yes)
    {
        _answer = yes;
        Close();
    }

    protected override void OnPopupClosed()
    {
        _callback.SafeInvoke(_answer);
        base.OnPopupClosed();
    }

    /// <summary>
    /// The callback runs when OK closes the message.
    /// </summary>
    public static void CreateMessage(string message, Callback callback)
    {
        Create(null, message, null, yes => callback.SafeInvoke(), false);
    }

    /// <summary>
    /// The callback runs only for the OK button, labelled buttonText; cancel just closes.
    /// </summary>
    public static void CreateMessageWithTitle(string title, string message, string buttonText, Callback callback, bool cancelEnabled)
    {
        Create(title, message, buttonText, yes =>
        {
            if (yes)
            {
                callback.SafeInvoke();
            }
        }, cancelEnabled);
    }

    /// <summary>
    /// The callback gets true for OK and false for cancel.
    /// </summary>
    public static void CreateConfirm(string message, Callback<bool> callback, bool cancelEnabled)
    {
        Create(null, message, null, callback, cancelEnabled);
    }

    private static void Create(string title, string message, string buttonText, Callback<bool> callback, bool cancelEnabled)
    {
        // A message may come before any scene has a main canvas (e.g. from the cloud check).
        Canvas canvas = GameManager.MainCanvas;
        MessagePopup popup = PopupHelper.Open<MessagePopup>(SingletonScriptableObject<PrefabFactory>.Instance.MessagePopup, canvas != null ? canvas.transform : null);
        popup._txtTitle.gameObject.SetActive(title != null);
        popup._txtTitle.text = title;
        popup._txtMessage.text = message;
        if (buttonText != null)
        {
            popup._txtOk.text = buttonText;
        }
        popup._btnCancel.gameObject.SetActive(cancelEnabled);
        popup._callback = callback;
    }
}
