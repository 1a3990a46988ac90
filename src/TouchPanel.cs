using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards pointer clicks to OnClick, but only while Enabled is not set false.
/// </summary>
public class TouchPanel : MonoBehaviour, IPointerClickHandler
{
    private bool _enabled = true;
    public bool Enabled { set { _enabled = value; } }

    public event Callback OnClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_enabled)
            OnClick.SafeInvoke();
    }
}
