/*
 * Test component that computes where a box moving from _box1's position to _box2's position must
 * stop against the obstacle _box. Each LateUpdate calls two extension paths on BoxCollider2D and
 * moves _box3 and _box4 to the stop points they return. OnDrawGizmos draws the travelled path and
 * colored markers at the four positions, and OnGUI prints the direction found for _box3.
 * GetCollisionPosition does the same stop calculation locally: it picks a horizontal, vertical or
 * diagonal case and places _box2 edge to edge with _box along the line of motion.
 */
using UnityEngine;

/// <summary>
/// 충돌 테스트 코드
/// </summary>
public class TestCollision : MonoBehaviour
{
    /// <summary>
    /// 충돌체
    /// </summary>
    [SerializeField] private BoxCollider2D _box;
    /// <summary>
    /// 오브젝트의 이동 전 위치
    /// </summary>
    [SerializeField] private BoxCollider2D _box1;
    /// <summary>
    /// 오브젝트의 이동 후 위치
    /// </summary>
    [SerializeField] private BoxCollider2D _box2;
    /// <summary>
    /// 충돌체 _box만 고려해서 이동 전 위치를 기준으로 충돌한 곳까지만 이동한 예시
    /// </summary>
    [SerializeField] private BoxCollider2D _box3;
    /// <summary>
    /// 만약 충돌체 _box가 없다면, 충돌체 _box2가 이동 전 위치를 기준으로 충돌한 곳까지만 이동한 예시
    /// </summary>
    [SerializeField] private BoxCollider2D _box4;

    /// <summary>
    /// Written by LateUpdate's _box3 query and read by OnGUI.
    /// </summary>
    private Direction _direction;

    /// <summary>
    /// 충돌체 _box의 최종 이동 위치를 찾는 알고리즘
    /// </summary>
    private Vector3 GetCollisionPosition(out Direction direction)
    {
        // Stays None when start and end are the same point away from any axis case, as in a purely
        // vertical move with y unchanged.
        direction = Direction.None;
        var pos1 = _box1.transform.position;
        var pos2 = _box2.transform.position;
        var result = pos2;
        float x1 = pos1.x;
        float y1 = pos1.y;
        float x2 = pos2.x;
        float y2 = pos2.y;
        // Exact float equality, so a tiny y difference sends the move through the diagonal branch
        // with a very flat slope.
        if (y1 == y2)  //== 방향
        {
            if (x2 > x1)
            {
                // Moves _box2 so its right edge meets _box's left edge; for example left 5, right
                // 7 and x2 6 give result.x 4.
                result.x += ColliderHelper.Left(_box) - ColliderHelper.Right(_box2);
                direction = Direction.Right;
            }
            else if (x2 < x1)
            {
                result.x += ColliderHelper.Right(_box) - ColliderHelper.Left(_box2);
                direction = Direction.Left;
            }
            else
            {
                // With no horizontal motion, the side comes from comparing x2 with _box's center.
                var myX = _box.transform.position.x;
                if (x2 <= myX)
                {
                    result.x += ColliderHelper.Left(_box) - ColliderHelper.Right(_box2);
                    direction = Direction.Right;
                }
                else
                {
                    result.x += ColliderHelper.Right(_box) - ColliderHelper.Left(_box2);
                    direction = Direction.Left;
                }
            }
        }
        else if (x1 == x2) //| 방향
        {
            if (y2 > y1)
            {
                // Puts _box2's top on _box's bottom; y1 can't equal y2 here, because that case was
                // taken above.
                result.y += ColliderHelper.Bottom(_box) - ColliderHelper.Top(_box2);
                direction = Direction.Up;
            }
            else if (y2 < y1)
            {
                result.y += ColliderHelper.Top(_box) - ColliderHelper.Bottom(_box2);
                direction = Direction.Down;
            }
        }
        else
        {
            //여기까지 왔다는 것은 모두 대각선 방향으로 이동함이 조건이다
            float movingLeft = ColliderHelper.Left(_box);
            float movingTop = ColliderHelper.Top(_box);
            float movingRight = ColliderHelper.Right(_box);
            float movingBottom = ColliderHelper.Bottom(_box);

            float colliderLeft = ColliderHelper.Left(_box2);
            float colliderTop = ColliderHelper.Top(_box2);
            float colliderRight = ColliderHelper.Right(_box2);
            float colliderBottom = ColliderHelper.Bottom(_box2);

            // Line through both centers, y = a·x + b; x and y both differ here, so a is finite and
            // nonzero and the later division by a is defined.
            float a = (y2 - y1) / (x2 - x1);
            float b = y1 - a * x1;

            float finalX = x2;
            float finalY = y2;
            if (x1 < x2)//Right
            {
                // First assumes a side hit, with _box2's right edge on _box's left edge, then
                // reads finalY from the line.
                finalX = x2 + movingLeft - colliderRight;
                finalY = a * finalX + b;
                direction = Direction.Right;
                if (y1 < y2) //top - 올라가는 거리 고려해야 한다
                {
                    // Top edge of _box2 at that point; if it is still below _box's bottom, the
                    // contact is on the bottom face instead.
                    float movedTop = finalY + (colliderTop - y2); //이동 중 최상단 위치
                    if (movedTop < movingBottom) //아래를 기준으로 충돌이 발생할 수 있다.
                    {
                        // Places _box2's top on _box's bottom and slides back along the line: with
                        // _box bottom 2, start (0,0), end (4,2) and half size 0.5, this gives
                        // (3,1.5) and Up.
                        finalY = y2 + (movingBottom - colliderTop);
                        finalX = (finalY - b) / a;
                        direction = Direction.Up;
                    }
                }
                else //bottom - 내려가는 거리 고려해야 한다
                {
                    // Mirror of the rising case: if _box2's bottom is still above _box's top, it
                    // lands on the top face.
                    float movedBottom = finalY + (colliderBottom - y2);
                    if (movedBottom > movingTop)
                    {
                        finalY = y2 + (movingTop - colliderBottom);
                        finalX = (finalY - b) / a;
                        direction = Direction.Down;
                    }
                }
            }
            else //Left
            {
                // Moving left, so _box2's left edge meets _box's right edge before the same
                // vertical checks run.
                finalX = x2 + movingRight - colliderLeft;
                finalY = a * finalX + b;
                direction = Direction.Left;
                if (y1 < y2)
                {
                    float movedTop = finalY + (colliderTop - y2);
                    if (movedTop < movingBottom)
                    {
                        finalY = y2 + (movingBottom - colliderTop);
                        finalX = (finalY - b) / a;
                        direction = Direction.Up;
                    }
                }
                else
                {
                    float movedBottom = finalY + (colliderBottom - y2);
                    if (movedBottom > movingTop)
                    {
                        finalY = y2 + (movingTop - colliderBottom);
                        finalX = (finalY - b) / a;
                        direction = Direction.Down;
                    }
                }
            }
            result.x = finalX;
            result.y = finalY;
        }
        return result;
    }

    private void LateUpdate()
    {
        // Unlike OnDrawGizmos, this has no null check, so every box field must be assigned.
        var pos1 = _box1.transform.position;
        var pos2 = _box2.transform.position;
        // _box3 takes the stop point that the extension on _box computes from the start, the end
        // and _box2.
        _box3.transform.position = _box.GetCollisionPosition(pos1, pos2, _box2, out _direction);

        // _box4 uses two steps: the side of contact found from the start pos1, then a position for
        // that side with 0.1 passed last.
        var direction = _box2.GetCollisionDirection(_box, pos1);
        _box4.transform.position = _box2.GetCollisionPosition(_box, direction, 0.1f);
    }

    private void OnDrawGizmos()
    {
        if (_box == null || _box1 == null || _box2 == null || _box3 == null || _box4 == null)
        {
            return;
        }
        var pos1 = _box1.transform.position;
        var pos2 = _box2.transform.position;
        var pos3 = _box3.transform.position;
        var pos4 = _box4.transform.position;

        Gizmos.color = Color.white;
        // If _box3 lies within the move's x span, the whole path from end to start is drawn;
        // otherwise the line runs from the end to _box3.
        if ((pos3.x >= pos1.x && pos3.x <= pos2.x) || (pos3.x >= pos2.x && pos3.x <= pos1.x))
        {
            Gizmos.DrawLine(pos2, pos1);
        }
        else
        {
            Gizmos.DrawLine(pos2, pos3);
        }
        

        // Markers: green for the start, blue for the end, yellow for _box3 and cyan for _box4,
        // with radius 0.1 and detail 10.
        float drawSize = 0.1f;
        int drawDetail = 10;
        GizmosHelper.DrawCircle(pos1, drawSize, drawDetail, Color.green);
        GizmosHelper.DrawCircle(pos2, drawSize, drawDetail, Color.blue);
        GizmosHelper.DrawCircle(pos3, drawSize, drawDetail, Color.yellow);
        GizmosHelper.DrawCircle(pos4, drawSize, drawDetail, Color.cyan);
    }

    private void OnGUI()
    {
        // Shows the direction that LateUpdate last got for _box3.
        GUIHelper.LayoutTopLeft(() =>
        {
            GUILayout.Label($"Direction: {_direction}");
        });
    }
}
