/// <summary>
///조정하기 쉽기 위한 충돌체
/// </summary>
[UnityEngine.RequireComponent(typeof(UnityEngine.BoxCollider2D))]
[UnityEngine.ExecuteInEditMode]
public class BoxTest2 : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// 충돌체의 색상, 충돌시 반대색이 적용됩니다
    /// </summary>
    [UnityEngine.SerializeField] private UnityEngine.Color _color = UnityEngine.Color.blue;
    /// <summary>
    /// Cached in Awake; OnDrawGizmos draws nothing while it is null.
    /// </summary>
    private UnityEngine.BoxCollider2D _collider;
    /// <summary>
    /// Outline color: equal to _color after OnValidate or a trigger exit, and its RGB inverse after
    /// a trigger enter.
    /// </summary>
    private UnityEngine.Color _borderColor;
    /// <summary>
    /// Set on each physics step a trigger stays and cleared on exit; it controls the cross drawing.
    /// </summary>
    private bool _isStaying;

    private void Awake()
    {
        _collider = GetComponent<UnityEngine.BoxCollider2D>();
    }

    private void OnTriggerEnter2D(UnityEngine.Collider2D col)
    {
        // Only RGB is inverted, so blue (0,0,1) becomes yellow (1,1,0); alpha keeps whatever value
        // it had.
        _borderColor.r = 1 - _color.r;
        _borderColor.g = 1 - _color.g;
        _borderColor.b = 1 - _color.b;
    }
    
    private void OnTriggerStay2D(UnityEngine.Collider2D col)
    {
        _isStaying = true;
    }

    private void OnTriggerExit2D(UnityEngine.Collider2D col)
    {
        _borderColor = _color;
        _isStaying = false;
    }

    private void OnValidate()
    {
        _borderColor = _color;
    }

    private void OnDrawGizmos()
    {
        if (_collider != null)
        {
            // gizmos을 범위에 맞게 표시한다.
            UnityEngine.Vector2 size = _collider.size;
            UnityEngine.Vector2 offset = _collider.offset;
            UnityEngine.Vector3 pos = transform.position;
            // World edges from position, half size and offset; for example pos.x 2, size.x 4 and
            // offset.x 1 give left 1 and right 5.
            float left = pos.x - (size.x * 0.5f) + offset.x;
            float top = pos.y + (size.y * 0.5f) + offset.y;
            float right = left + size.x;
            float bottom = top - size.y;

            GizmosHelper.DrawRect(left, bottom, right, top, _borderColor);

            // Both diagonals are drawn in the base color for as long as a trigger overlap
            // persists.
            if (_isStaying)
            {
                GizmosHelper.DrawLine(left, top, right, bottom, _color);
                GizmosHelper.DrawLine(left, bottom, right, top, _color);
            }
        }
    }
}
