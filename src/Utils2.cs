/// <summary>
/// Static helpers for choosing a horizontal direction and for parabola math. A direction comes
/// either from a coin flip or from the x order of two transforms. The parabola helpers use a rise
/// of 4h·t(1 − t), which peaks at h when t is 0.5, over a horizontal span of h·speedX/speedY or
/// Parabola2.Distance. GetParabolaX and GetIntersection solve that quadratic for the falling-side t
/// at a target y and pass the x offset through direction.Convert.
/// </summary>
public static class Utils2
{
    /// <summary>
    /// Covers public and non-public, instance and static members for reflection lookups.
    /// </summary>
    public static readonly System.Reflection.BindingFlags BindingFlags = System.Reflection.BindingFlags.Public
                                                                       | System.Reflection.BindingFlags.NonPublic
                                                                       | System.Reflection.BindingFlags.Instance
                                                                       | System.Reflection.BindingFlags.Static;

    public static HDirection RandomHDirection()
    {
        // Random.value lies in [0,1]; anything below 0.5 gives Left.
        return UnityEngine.Random.value < 0.5f ? HDirection.Left : HDirection.Right;
    }

    public static HDirection GetHDirection(UnityEngine.Transform from, UnityEngine.Transform to)
    {
        float fromX = from.position.x;
        float toX = to.position.x;
        if (fromX < toX)
        {
            return HDirection.Right;
        }
        else if (fromX > toX)
        {
            return HDirection.Left;
        }
        // Equal x positions give None.
        return HDirection.None;
    }

    /// <summary>
    /// return:y가 height가 될때 포물선 시작점에서 x까지의 거리.
    /// y가 height가 되는지 여부는 확인하지 않음
    /// </summary>
    public static float GetParabolaDistance(float height, float speedX, float speedY)
    {
        // For example, height 2, speedX 3 and speedY 1.5 give 4.
        return height * speedX / speedY;
    }

    public static float GetParabolaSpeedY(float distance, float height, float speedX)
    {
        // Inverse of GetParabolaDistance: distance 4, height 2 and speedX 3 give 1.5; a distance
        // of 0 divides by zero.
        return speedX * height / distance;
    }

    public static bool GetParabolaX(UnityEngine.Vector3 position, float height, float speedX, float speedY, HDirection direction, float y, ref float x)
    {
        /*
            x = speedXt
            y = -a(t^2) + bt
         */
        float value = y - position.y;
        // A y level with the start corresponds to t = 1, the full span.
        if (value == 0)
        {
            x = position.x + direction.Convert(height * speedX / speedY);
            return true;
        }
        else if (value > height)
        {
            // No solution above the peak.
            return false;
        }
        // Solves 4h·t² − 4h·t + value = 0; the + root picks the falling side, so h 2 and value 1.5
        // give t 0.75, and a negative value gives t above 1.
        var a = height * 4;
        var b = -a;
        var c = value;
        var foot = (b * b) - (4 * a * c);
        var t = (-b + UnityEngine.Mathf.Sqrt(foot)) / (2 * a);

        x = position.x + direction.Convert(height * speedX / speedY * t);
        return true;
    }

    public static bool GetIntersection(UnityEngine.Vector3 startPos,
                                       Parabola2 parabola,
                                       bool isUp,
                                       HDirection direction,
                                       float y,
                                       ref float x)
    {
        if (isUp)
        {
            // Rejects y levels above the arc's peak.
            if (y > startPos.y + parabola.Height)
            {
                return false;
            }
        }
        else
        {
            if (y > startPos.y)
            {
                return false;
            }
            else
            {
                // On a downward leg, startPos is treated as the peak: it shifts back half the
                // distance and down by the height, then solves as an upward arc.
                startPos.x -= direction.Convert(parabola.Distance * 0.5f);
                startPos.y -= parabola.Height;
                return GetIntersection(startPos, parabola, true, direction, y, ref x);
            }
        }

        var value = y - startPos.y;
        if (value == 0)
        {
            x = startPos.x + direction.Convert(parabola.Distance);
            return true;
        }

        // Same quadratic as GetParabolaX, with Distance replacing the speed-derived span.
        var a = parabola.Height * 4;
        var b = -a;
        var c = value;
        var foot = (b * b) - (4 * a * c);
        var t = (-b + UnityEngine.Mathf.Sqrt(foot)) / (2 * a); // t는 0보다 큼

        x = startPos.x + direction.Convert(parabola.Distance * t);
        return true;
    }
}
