public static class StarFlagHelper
{
    /// <summary>
    /// Number of stars set, e.g. Star1 | Star3 gives 2.
    /// </summary>
    public static int Count(StarFlag flags)
    {
        int count = 0;
        for (int bits = (int)flags; bits != 0; bits &= bits - 1)
        {
            count++;
        }

        return count;
    }
}
