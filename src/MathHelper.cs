/// <summary>
/// Small integer helpers.
/// </summary>
public static class MathHelper
{
    public static int GetMinValue(int a, int b)
    {
        return a < b ? a : b;
    }
}
