// Stand-in for UnityEngine.SortingLayer (Unity engine): the project's sorting layers, as a fixed table.
using System;

namespace UnityEngine
{
    public static class SortingLayer
    {
        private static readonly string[] _names = { "Default", "Character", "UI" };

        /// <summary>The layer's id; an unknown name gives Default's (0).</summary>
        public static int NameToID(string name)
        {
            return Math.Max(0, Array.IndexOf(_names, name));
        }
    }
}
