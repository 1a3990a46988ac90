/*
 * Draws debug shapes with Unity Gizmos in the XY plane: lines, dashed lines, rectangles, fills,
 * grids, circles, a parabola, a quadratic Bezier and the boxes of colliders and ranges. Private
 * overloads issue the raw Gizmos.DrawLine calls, and public overloads wrap them in Draw, which
 * sets an optional color and restores the previous one afterwards. Thickness and fills are faked
 * by stacking many thin lines LineStep apart, and circles and curves are approximated by short
 * straight segments. The collider and range helpers first reduce their input to an axis-aligned
 * box and then reuse the rectangle drawers.
 */
using UnityEngine;
using System;

public static class GizmosHelper {
    const float DoublePI = 2 * Mathf.PI;
    /// <summary>
    /// World-space spacing between the parallel lines that fake thickness and filled area.
    /// </summary>
    const float LineStep = 0.01f;
    /// <summary>
    /// Default angle, in degrees, between circle vertices.
    /// </summary>
    const float AngleStep = 10f;

    static GUIStyle _textStyle = null;
    /// <summary>
    /// Bold copy of the label style, built on first read and cached in _textStyle.
    /// </summary>
    static GUIStyle TextStyle {
        get {
            if(_textStyle == null) {
                _textStyle = new GUIStyle(GUI.skin.label);
                _textStyle.fontStyle = FontStyle.Bold;
            }
            return _textStyle;
        }
    }

    static void DrawHLine(float y, float x1, float x2) {
        Gizmos.DrawLine(new Vector3(x1, y, 0), new Vector3(x2, y, 0));
    }

    static void DrawVLine(float x, float y1, float y2) {
        Gizmos.DrawLine(new Vector3(x, y1, 0), new Vector3(x, y2, 0));
    }

    /// <summary>
    /// Stretches the gap so the dashes fill the span exactly and the last dash ends at x2. With a
    /// span of 1, segment 0.2 and gap 0.1: unitCount is (int)(0.8 / 0.3) = 2, and the leftover 1 -
    /// 0.2 - 0.6 = 0.2 is split over 2 gaps to make each 0.2. This gives dashes at 0–0.2, 0.4–0.6
    /// and 0.8–1.
    /// </summary>
    static void DrawHDashLine(float y, float x1, float x2, float segment, float gap) {
        // Ordering the ends keeps distance positive so the loop walks from left to right.
        if(x1 > x2) {
            float v = x1;
            x1 = x2;
            x2 = v;
        }
        float distance = x2 - x1;
        float totalUnitDistance = segment + gap;
        int unitCount = (int)((distance - segment) / totalUnitDistance);
        gap += (distance - segment - totalUnitDistance * unitCount) / unitCount;

        Vector3 start = new Vector3(x1, y, 0);
        Vector3 end = start;
        for(int i = 0;i < unitCount;++i) {
            end.x = start.x + segment;
            Gizmos.DrawLine(start, end);
            start.x = end.x + gap;
        }
        end.x = x2;
        Gizmos.DrawLine(start, end);
    }

    /// <summary>
    /// Same gap stretching as DrawHDashLine, applied along y.
    /// </summary>
    static void DrawVDashLine(float x, float y1, float y2, float segment, float gap) {
        if(y1 > y2) {
            float v = y1;
            y1 = y2;
            y2 = v;
        }
        float distance = y2 - y1;
        float totalUnitDistance = segment + gap;
        int unitCount = (int)((distance - segment) / totalUnitDistance);
        gap += (distance - segment - totalUnitDistance * unitCount) / unitCount;

        Vector3 start = new Vector3(x, y1, 0);
        Vector3 end = start;
        for(int i = 0;i < unitCount;++i) {
            end.y = start.y + segment;
            Gizmos.DrawLine(start, end);
            start.y = end.y + gap;
        }
        end.y = y2;
        Gizmos.DrawLine(start, end);
    }

    /// <summary>
    /// A negative thickness draws a plain one-line outline. Otherwise each side becomes a band of
    /// lines LineStep apart, starting half the thickness below or left of the edge: a thickness of
    /// 0.1 gives RoundToInt(10) + 1 = 11 lines.
    /// </summary>
    static void DrawRect(float x1, float y1, float x2, float y2, float thickness) {
        if(thickness < 0) {
            Vector3 v1 = new Vector3(x1, y1);
            Vector3 v2 = new Vector3(x1, y2);
            Vector3 v3 = new Vector3(x2, y2);
            Vector3 v4 = new Vector3(x2, y1);

            Gizmos.DrawLine(v1, v2);
            Gizmos.DrawLine(v2, v3);
            Gizmos.DrawLine(v3, v4);
            Gizmos.DrawLine(v4, v1);
        } else {
            int lineCount = Mathf.RoundToInt(thickness / LineStep) + 1;
            float half = thickness * 0.5f;
            // Horizontal bands are widened by half the thickness at both ends so the corners are
            // covered.
            DrawHLines(y1 - half, x1 - half, x2 + half, lineCount);
            DrawHLines(y2 - half, x1 - half, x2 + half, lineCount);

            DrawVLines(x1 - half, y1 + half, y2 - half, lineCount);
            DrawVLines(x2 - half, y1 + half, y2 - half, lineCount);
        }
    }

    /// <summary>
    /// Fills by sweeping lines across the shorter side, with each line spanning the longer side,
    /// which needs fewer lines. For a box 0.05 wide and 2 tall, vertical lines are drawn at x1, x1
    /// + 0.01 and so on, plus one at x2 so the far edge is always reached.
    /// </summary>
    static void FillRect(float x1, float y1, float x2, float y2) {
        if(Mathf.Abs(x2 - x1) < Mathf.Abs(y2 - y1)) {
            if(x1 > x2) {
                float v = x1;
                x1 = x2;
                x2 = v;
            }
            Vector3 start = new Vector3(0, y1, 0);
            Vector3 end = new Vector3(0, y2, 0);
            for(float x = x1;x < x2;x += LineStep) {
                start.x = end.x = x;
                Gizmos.DrawLine(start, end);
            }
            start.x = end.x = x2;
            Gizmos.DrawLine(start, end);
        } else {
            if(y1 > y2) {
                float v = y1;
                y1 = y2;
                y2 = v;
            }
            Vector3 start = new Vector3(x1, 0, 0);
            Vector3 end = new Vector3(x2, 0, 0);
            for(float y = y1;y < y2;y += LineStep) {
                start.y = end.y = y;
                Gizmos.DrawLine(start, end);
            }
            start.y = end.y = y2;
            Gizmos.DrawLine(start, end);
        }
    }

    /// <summary>
    /// Draws rows + 1 horizontal lines and columns + 1 vertical lines, with the origin at the
    /// bottom-left corner; rows 2 and columns 3 give 3 and 4 lines. The lines lie at z = 0 whatever
    /// originPos.z is.
    /// </summary>
    static void DrawGrid(Vector3 originPos, int rows, int columns, float cellWidth, float cellHeight) {
        float offsetX = cellWidth * columns;
        float offsetY = cellHeight * rows;

        float left = originPos.x;
        float right = left + offsetX;
        float bottom = originPos.y;
        float top = bottom + offsetY;

        Vector3 start = Vector3.zero;
        Vector3 end = Vector3.zero;

        start.x = left;
        end.x = right;
        float y = bottom;
        for(int r = 0;r <= rows;r++) {
            start.y = end.y = y;
            Gizmos.DrawLine(start, end);
            y += cellHeight;
        }

        start.y = bottom;
        end.y = top;
        float x = left;
        for(int c = 0;c <= columns;c++) {
            start.x = end.x = x;
            Gizmos.DrawLine(start, end);
            x += cellWidth;
        }
    }

    /// <summary>
    /// Approximates the circle with chords running counterclockwise from angle 0; angleStep arrives
    /// in degrees and is converted to radians. When the next step would reach a full turn, the last
    /// chord goes straight back to the starting point, so the outline always closes; a step of 10
    /// degrees gives about 36 chords.
    /// </summary>
    static void DrawCircle(Vector3 center, float radius, float angleStep) {
        angleStep *= Mathf.Deg2Rad;

        Vector3 start = new Vector3(center.x + radius, center.y, center.z);
        Vector3 end = center;
        float angle = 0;
        while(angle < DoublePI) {
            angle += angleStep;
            if(angle < DoublePI) {
                end.x = center.x + Mathf.Cos(angle) * radius;
                end.y = center.y + Mathf.Sin(angle) * radius;
                Gizmos.DrawLine(start, end);
                start = end;
            } else {
                end.x = center.x + radius;
                end.y = center.y;
                Gizmos.DrawLine(start, end);
                break;
            }
        }
    }

    /// <summary>
    /// Traces the path of Parabola2 from the transform position in steps of timeStep, heading right
    /// when localScale.x is positive and left otherwise. Height follows 4·h·p·(1 - p) with p =
    /// distanceY / height, which peaks at h when p is 0.5; with h of 2 and p of 0.25 the height is
    /// 1.5. Only the change from the previous height is added to y. A zero or negative distance or
    /// height draws nothing.
    /// </summary>
    static void DrawParabola(Transform transform, Parabola2 parabola, bool isDown, float timeStep) {
        float distance = parabola.Distance;
        float height = parabola.Height;
        if(distance <= 0 || height <= 0) {
            return;
        }

        float speedY = parabola.SpeedY;
        Vector3 pos = transform.position;
        Vector3 end = pos;
        Vector3 start = pos;
        Vector3 p = start;

        float distanceY = 0;
        float oldHeight = 0;
        // For the downward half, the trace starts at the apex (p is 0.5 and the height is already
        // h) and ends half the distance ahead and one height lower.
        if(isDown) {
            end.y -= height;
            distanceY = height * 0.5f;
            oldHeight = height;
        }

        if(transform.localScale.x > 0) {
            end.x += isDown ? distance * 0.5f : distance;
            while(true) {
                p.x += parabola.SpeedX * timeStep;
                // Once x passes the end point, the trace is closed with a straight line to end, so
                // the curve always finishes exactly there.
                if(p.x >= end.x) {
                    Gizmos.DrawLine(start, end);
                    break;
                }
                distanceY += speedY * timeStep;
                float percent = distanceY / height;
                float newHeight = height * 4 * percent * (1 - percent);
                p.y += newHeight - oldHeight;
                oldHeight = newHeight;
                Gizmos.DrawLine(start, p);
                start = p;
            }
        } else {
            end.x -= isDown ? distance * 0.5f : distance;
            while(true) {
                p.x -= parabola.SpeedX * timeStep;
                if(p.x <= end.x) {
                    Gizmos.DrawLine(start, end);
                    break;
                }
                distanceY += speedY * timeStep;
                float percent = distanceY / height;
                float newHeight = height * 4 * percent * (1 - percent);
                p.y += newHeight - oldHeight;
                oldHeight = newHeight;
                Gizmos.DrawLine(start, p);
                start = p;
            }
        }
    }

    /// <summary>
    /// Sets Gizmos.color only for the callback and restores the previous color afterwards; a null
    /// color draws with whatever color is already set.
    /// </summary>
    static void Draw(Color? color, Action callback) {
        if(color != null) {
            Color oldColor = Gizmos.color;
            Gizmos.color = color.Value;
            callback();
            Gizmos.color = oldColor;
        } else {
            callback();
        }
    }

    public static void DrawPoint(Vector3 position, Color? color = null) {
        DrawCircle(position, 0.05f, AngleStep, color);
    }

    public static void DrawLine(Vector3 from, Vector3 to, Color? color = null) {
        Draw(color, delegate {
            Gizmos.DrawLine(from, to);
        });
    }

    /// <summary>
    /// Turns the two points into an angle and a length in the XY plane and delegates; the z of from
    /// is kept.
    /// </summary>
    public static void DrawDashLine(Vector3 from, Vector3 to, float segment = 0.2f, float gap = 0.1f, Color? color = null) {
        float dx = to.x - from.x;
        float dy = to.y - from.y;
        float length = Mathf.Sqrt(dx * dx + dy * dy);
        float angle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
        DrawDashLine(from, angle, length, segment, gap, color);
    }

    /// <summary>
    /// The angle is in degrees. Dashes are spaced with the same gap stretching as DrawHDashLine,
    /// stepping along the direction's cosine and sine. The last dash is computed from start plus
    /// the full length, so it ends exactly at the target.
    /// </summary>
    public static void DrawDashLine(Vector3 start, float angle, float length, float segment = 0.2f, float gap = 0.1f, Color? color = null) {
        Draw(color, delegate {
            angle *= Mathf.Deg2Rad;
            float sin = Mathf.Sin(angle);
            float cos = Mathf.Cos(angle);

            float totalUnitDistance = segment + gap;
            int unitCount = (int)((length - segment) / totalUnitDistance);
            gap += (length - segment - totalUnitDistance * unitCount) / unitCount;

            Vector3 startPos = start;
            Vector3 endPos = startPos;
            for(int i = 0;i < unitCount;++i) {
                endPos.x = startPos.x + cos * segment;
                endPos.y = startPos.y + sin * segment;
                Gizmos.DrawLine(startPos, endPos);
                startPos.x = endPos.x + cos * gap;
                startPos.y = endPos.y + sin * gap;
            }
            endPos.x = start.x + cos * length;
            endPos.y = start.y + sin * length;
            Gizmos.DrawLine(startPos, endPos);
        });
    }

    public static void DrawHLine(float x1, float x2, float y, Color? color = null) {
        Draw(color, delegate {
            DrawHLine(y, x1, x2);
        });
    }

    /// <summary>
    /// Same as DrawHLine but with y first, matching the argument order of the private helper.
    /// </summary>
    public static void DrawHLine2(float y, float x1, float x2, Color? color = null) {
        Draw(color, delegate {
            DrawHLine(y, x1, x2);
        });
    }

    /// <summary>
    /// Stacks count copies LineStep apart: a positive count goes upward from y, a negative one goes
    /// downward, and zero draws nothing.
    /// </summary>
    public static void DrawHLines(float y, float x1, float x2, int count, Color? color = null) {
        Draw(color, delegate {
            if(count > 0) {
                for(int i = 0;i < count;i++) {
                    DrawHLine(y, x1, x2);
                    y += LineStep;
                }
            } else if(count < 0) {
                count = -count;
                for(int i = 0;i < count;i++) {
                    DrawHLine(y, x1, x2);
                    y -= LineStep;
                }
            }
        });
    }

    public static void DrawVLine(float x, float y1, float y2, Color? color = null) {
        Draw(color, delegate {
            DrawVLine(x, y1, y2);
        });
    }

    /// <summary>
    /// Same stacking as DrawHLines but along x: positive counts go right and negative counts go
    /// left.
    /// </summary>
    public static void DrawVLines(float x, float y1, float y2, int count, Color? color = null) {
        Draw(color, delegate {
            if(count > 0) {
                for(int i = 0;i < count;i++) {
                    DrawVLine(x, y1, y2);
                    x += LineStep;
                }
            } else if(count < 0) {
                count = -count;
                for(int i = 0;i < count;i++) {
                    DrawVLine(x, y1, y2);
                    x -= LineStep;
                }
            }

        });
    }

    public static void DrawLine(float x1, float y1, float x2, float y2, Color? color = null) {
        Draw(color, delegate {
            Gizmos.DrawLine(new Vector3(x1, y1, 0), new Vector3(x2, y2, 0));
        });
    }

    /// <summary>
    /// The default thickness of -1 selects the single-line outline.
    /// </summary>
    public static void DrawRect(float x1, float y1, float x2, float y2, Color? color = null, float thickness = -1) {
        Draw(color, delegate {
            DrawRect(x1, y1, x2, y2, thickness);
        });
    }

    public static void DrawDashRect(float x1, float y1, float x2, float y2, float segment = 0.2f, float gap = 0.1f, Color? color = null) {
        Draw(color, delegate {
            DrawHDashLine(y1, x1, x2, segment, gap);
            DrawHDashLine(y2, x1, x2, segment, gap);
            DrawVDashLine(x1, y1, y2, segment, gap);
            DrawVDashLine(x2, y1, y2, segment, gap);
        });
    }

    public static void FillRect(float x1, float y1, float x2, float y2, Color? color = null) {
        Draw(color, delegate {
            FillRect(x1, y1, x2, y2);
        });
    }

    public static void DrawGrid(Vector3 originPos, int rows, int columns, float cellWidth, float cellHeight, Color? color = null) {
        Draw(color, delegate {
            DrawGrid(originPos, rows, columns, cellWidth, cellHeight);
        });
    }

    public static void DrawCircle(Vector3 center, float radius, float angleStep = AngleStep, Color? color = null) {
        Draw(color, delegate {
            DrawCircle(center, radius, angleStep);
        });
    }

    public static void DrawParabola(Transform transform, Parabola2 parabola, bool isDown = false, float timeStep = 0.02f, Color? color = null) {
        Draw(color, delegate {
            DrawParabola(transform, parabola, isDown, timeStep);
        });
    }

    public static void DrawBounds(Bounds bounds, Color? color = null) {
        DrawRect(bounds.min.x, bounds.min.y, bounds.max.x, bounds.max.y, color);
    }

    /// <summary>
    /// ColliderHelper.GetAABB fills left, top, right, bottom in that order, while the rectangle
    /// drawers take left, bottom, right, top.
    /// </summary>
    public static void DrawCollider(Collider2D collider, Color? color = null, float thickness = -1) {
        float left, top, right, bottom;
        ColliderHelper.GetAABB(collider, out left, out top, out right, out bottom);
        DrawRect(left, bottom, right, top, color, thickness);
    }

    public static void DrawCrossCollider(Collider2D collider, Color? color = null) {
        float left, top, right, bottom;
        ColliderHelper.GetAABB(collider, out left, out top, out right, out bottom);
        DrawLine(new Vector3(left, bottom), new Vector3(right, top), color);
        DrawLine(new Vector3(left, top), new Vector3(right, bottom), color);
    }

    public static void FillCollider(Collider2D collider, Color? color = null) {
        float left, top, right, bottom;
        ColliderHelper.GetAABB(collider, out left, out top, out right, out bottom);
        FillRect(left, bottom, right, top, color);
    }

    /// <summary>
    /// Grows the box by padding on every side, using the collider's edge accessors.
    /// </summary>
    public static void DrawCollider(Collider2D collider, float padding, Color? color = null) {
        DrawRect(collider.Left() - padding, collider.Bottom() - padding, collider.Right() + padding, collider.Top() + padding, color);
    }

    /// <summary>
    /// Draws a box of the given size centred at position plus offset, mirroring offset.x when the
    /// transform is flipped. With position (0,0), offset (1,0), size (2,2) and localScale.x of -1,
    /// the box spans x from -2 to 0.
    /// </summary>
    public static void DrawCollider(Transform transform, Vector2 size, Vector2 offset, Color? color = null) {
        Vector3 pos = transform.position;
        if(transform.localScale.x < 0) {
            offset.x *= -1;
        }
        float left = pos.x + offset.x - size.x * 0.5f;
        float bottom = pos.y + offset.y - size.y * 0.5f;
        float right = left + size.x;
        float top = bottom + size.y;
        DrawRect(left, bottom, right, top, color);
    }

    /// <summary>
    /// The range's GetAABB returns left, bottom, right, top, unlike ColliderHelper.GetAABB.
    /// </summary>
    public static void DrawDetectRange(Transform transform, DetectRange detectRange, Color? color = null) {
        float left, top, right, bottom;
        detectRange.GetAABB(transform, out left, out bottom, out right, out top);
        DrawRect(left, bottom, right, top, color);
    }

    public static void DrawAttackRange(Transform transform, AttackRange attackRange, Color? color = null) {
        float left, top, right, bottom;
        attackRange.GetAABB(transform, out left, out bottom, out right, out top);
        DrawRect(left, bottom, right, top, color);
    }

    /// <summary>
    /// Fills first and then outlines in the same color.
    /// </summary>
    public static void FillDetectRange(Transform transform, DetectRange detectRange, Color? color = null) {
        float left, top, right, bottom;
        detectRange.GetAABB(transform, out left, out bottom, out right, out top);
        FillRect(left, bottom, right, top, color);
        DrawRect(left, bottom, right, top, color);
    }

    public static void FillAttackRange(Transform transform, AttackRange attackRange, Color? color = null) {
        float left, top, right, bottom;
        attackRange.GetAABB(transform, out left, out bottom, out right, out top);
        FillRect(left, bottom, right, top, color);
        DrawRect(left, bottom, right, top, color);
    }

    /// <summary>
    /// Samples B(t) = (1 - t)²·start + 2(1 - t)t·control + t²·end at segmentCount - 1 interior
    /// values of t and joins them, and the last segment goes to end itself. With 32 segments, t
    /// steps by 1/32. Interior points are built from x and y only, so their z is 0.
    /// </summary>
    public static void DrawQuadBezier(Vector3 start, Vector3 control, Vector3 end, int segmentCount = 32, Color? color = null) {
        Draw(color, delegate {
            Vector3 prePoint = start;
            Vector3 currentPoint;
            float stepDistance = 1f / segmentCount;
            float t = 0f;
            for(int i = 1;i < segmentCount;++i) {
                t += stepDistance;
                var oneMinusT = 1 - t;
                var oneMinusTSqr = oneMinusT * oneMinusT;
                var twoTMultiplyOneMinusT = 2 * oneMinusT * t;
                var tSqr = t * t;
                currentPoint = new Vector3(
                     oneMinusTSqr * start.x + twoTMultiplyOneMinusT * control.x + tSqr * end.x,
                     oneMinusTSqr * start.y + twoTMultiplyOneMinusT * control.y + tSqr * end.y
                 );
                Gizmos.DrawLine(prePoint, currentPoint);
                prePoint = currentPoint;
            }
            Gizmos.DrawLine(prePoint, end);

            // The three defining points are marked with small magenta circles, and the nested Draw
            // restores the curve's color afterwards.
            float r = 0.05f;
            Color color2 = Color.magenta;
            DrawCircle(start, r, color: color2); //draw inital point
            DrawCircle(control, r, color: color2); //draw control point
            DrawCircle(end, r, color: color2); //draw end point
        });
    }

    /// <summary>
    /// Outlines in green only the sides of the collider's box that collidable reports as
    /// collidable; a null collider draws nothing.
    /// </summary>
    public static void DrawCollidable(Collider2D collider, ICollidable collidable) {
        if(collider == null) {
            return;
        }
        Draw(Color.green, delegate {
            float left;
            float top;
            float right;
            float bottom;
            ColliderHelper.GetAABB(collider, out left, out top, out right, out bottom);
            if(collidable.IsCollidableLeft()) {
                DrawVLine(left, bottom, top);
            }
            if(collidable.IsCollidableTop()) {
                DrawHLine2(top, left, right);
            }
            if(collidable.IsCollidableRight()) {
                DrawVLine(right, bottom, top);
            }
            if(collidable.IsCollidableBottom()) {
                DrawHLine2(bottom, left, right);
            }
        });
    }
}
