using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An on-screen control: pressing and releasing it broadcasts ControlButtonPressed and
/// ControlButtonReleased with its type, as KeyInput does for the keys.
/// </summary>
public class ControlButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private ControlButtonType _type;

    private Image _image;
    private bool _pressed;

    public Image Image { get { return _image; } }

    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressed = true;
        Messenger.Broadcast(EventID.ControlButtonPressed, _type);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Release();
    }

    /// <summary>
    /// A button hidden while held (the skill button when mana runs short) is let go.
    /// </summary>
    private void OnDisable()
    {
        Release();
    }

    private void Release()
    {
        if (_pressed)
        {
            _pressed = false;
            Messenger.Broadcast(EventID.ControlButtonReleased, _type);
        }
    }
}
