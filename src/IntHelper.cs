/*
 * Supplies int arithmetic for IMathHelper<int> and exposes a shared Instance. The interpolation
 * methods compute in float and convert back with a cast, which truncates toward zero.
 */
using UnityEngine;

public class IntHelper : IMathHelper<int>
{
    public static readonly IntHelper Instance = new IntHelper();

    public IntHelper()
    {
    }

    public int Add(int a, int b)
    {
        return a + b;
    }

    public int Subtract(int a, int b)
    {
        return a - b;
    }

    public int Lerp(int start, int end, float t)
    {
        // For start 0, end 5 and t 0.5, the float 2.5 becomes 2; with end -5, the result becomes
        // -2.
        return (int)(start + (end - start) * t);
    }

    /// <summary>
    /// LerpBy takes a delta rather than an end point; start 5, delta 4, t 0.5 gives 7.
    /// </summary>
    public int LerpBy(int start, int delta, float t)
    {
        return (int)(start + delta * t);
    }

    public void Add(int a, int b, out int value)
    {
        value = a + b;
    }

    public void Subtract(int a, int b, out int value)
    {
        value = a - b;
    }

    public void Lerp(int start, int end, float t, out int value)
    {
        value = (int)(start + (end - start) * t);
    }

    public void LerpBy(int start, int delta, float t, out int value)
    {
        value = (int)(start + delta * t);
    }

    public void AddByMultiply(ref int a, int b, float factor)
    {
        // With a 10, b 3 and factor 0.5, the sum is 11.5, which is stored as 11.
        a = (int)(a + b * factor);
    }
}
