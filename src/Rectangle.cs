using System;
using UnityEngine;

namespace Cydavia.Shapes
{
    /// <summary>
    /// A grid of _columns by _rows points growing right and up from the origin; indices run along
    /// each row, bottom row first.
    /// </summary>
    [Serializable]
    public class Rectangle : Shape
    {
        [SerializeField]
        private int _columns = 3;
        [SerializeField]
        private int _rows = 2;
        [SerializeField]
        private Vector2 _spacing = new Vector2(Configs.TileWidth, Configs.TileHeight);

        public override Vector3 GetCenterPosition(Vector3 origin)
        {
            return origin + new Vector3(_spacing.x * (_columns - 1) * 0.5f, _spacing.y * (_rows - 1) * 0.5f);
        }

        public override void TraversePositions(Vector3 origin, Action<Vector3, int> callback)
        {
            for (int row = 0; row < _rows; row++)
            {
                for (int column = 0; column < _columns; column++)
                {
                    callback(origin + new Vector3(_spacing.x * column, _spacing.y * row), row * _columns + column);
                }
            }
        }
    }
}
