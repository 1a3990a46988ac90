// Stand-in for UnityEngine.LayerMask (Unity engine): the project's layer names and their bit masks.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] _names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Player", "Enemy", "EnemyBullet", "Platform", "Item", "PlayerBullet", "IgnoreItemAndBullet", "Obstacle"
        };

        /// <summary>The layer index of the name, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(_names, layerName);
        }

        /// <summary>The bit mask of the named layers; unknown names add nothing.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
