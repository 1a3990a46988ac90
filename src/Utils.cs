namespace Cydavia.Common
{
    public static class Utils
    {
        /// <summary>
        /// Returns the indices 0..count-1 in order.
        /// </summary>
        public static int[] CreateIndices(int count)
        {
            var indices = new int[count];
            for (int i = 0; i < count; i++)
            {
                indices[i] = i;
            }

            return indices;
        }
    }
}
