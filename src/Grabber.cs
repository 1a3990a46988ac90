/// <summary>
/// 에디터에서 오브젝트를 잡아서 옮길 수 있게 하는 코드
/// </summary>
public class Grabber : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Transform being dragged; it is null when the last press hit no trigger collider.
    /// </summary>
    private UnityEngine.Transform _target;
    /// <summary>
    /// World point from the previous frame, so each move applies only the change since then.
    /// </summary>
    private UnityEngine.Vector3 _prePos;

    private void Update()
    {
        // A press chooses a target; later frames drag it while the button stays held.
        if (UnityEngine.Input.GetMouseButtonDown(0))
        {
            OnTouchPressed(ScreenToWorldPoint(UnityEngine.Input.mousePosition));
        }
        else if (_target != null)
        {
            if (UnityEngine.Input.GetMouseButton(0))
            {
                OnTouchMoved(ScreenToWorldPoint(UnityEngine.Input.mousePosition));
            }
            else if (UnityEngine.Input.GetMouseButtonUp(0))
            {
                OnTouchReleased(ScreenToWorldPoint(UnityEngine.Input.mousePosition));
            }
        }
    }

    private void OnTouchPressed(UnityEngine.Vector3 position)
    {
        foreach (var col in FindObjectsOfType<UnityEngine.Collider2D>())
        {
            // Only trigger colliders can be grabbed, so solid ones are skipped.
            if (!col.isTrigger)
            {
                continue;
            }
            // The first match in FindObjectsOfType order wins, and the test uses the collider's
            // axis-aligned bounds.
            if (col.bounds.Contains(position))
            {
                _target = col.transform;
                _prePos = position;
                return;
            }
        }
        _target = null;
    }

    private void OnTouchMoved(UnityEngine.Vector3 position)
    {
        // Applying the offset keeps the grab point under the cursor instead of snapping the
        // object's center to it.
        var moved = position - _prePos;
        _prePos = position;
        _target.position += moved;
    }

    private void OnTouchReleased(UnityEngine.Vector3 position)
    {

    }

    private UnityEngine.Vector3 ScreenToWorldPoint(UnityEngine.Vector3 screenPosition)
    {
        var world = UnityEngine.Camera.main.ScreenToWorldPoint(screenPosition);
        // Uses Camera.main; zeroing z keeps drag deltas from moving the target in depth.
        world.z = 0;
        return world;
    }
}
