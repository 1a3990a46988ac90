using UnityEngine;

/// <summary>
/// On a canvas: while not interactable, UI raycasts ignore every graphic below it, so no UI takes
/// input.
/// </summary>
public class IgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
{
    private bool _interactable = true;

    public bool interactable
    {
        get { return _interactable; }
        set { _interactable = value; }
    }

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return _interactable;
    }
}
