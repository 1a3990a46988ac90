/*
 * Lays out evenly spaced points along a straight line from the origin.
 */
using System;
using UnityEngine;

namespace Cydavia.Shapes
{
    /// <summary>
    /// _count points from the origin, each _spacing from the one before.
    /// </summary>
    [Serializable]
    public class Line : Shape
    {
        [SerializeField]
        private int _count = 3;
        [SerializeField]
        private Vector2 _spacing = new Vector2(Configs.TileWidth, 0);

        public override Vector3 GetCenterPosition(Vector3 origin)
        {
            // Midpoint of the first and last points: 3 points at spacing (TileWidth, 0) center one
            // TileWidth right of the origin.
            return origin + (Vector3)(_spacing * ((_count - 1) * 0.5f));
        }

        public override void TraversePositions(Vector3 origin, Action<Vector3, int> callback)
        {
            for (int i = 0; i < _count; i++)
            {
                // The callback also gets each point's index.
                callback(origin + (Vector3)(_spacing * i), i);
            }
        }
    }
}
