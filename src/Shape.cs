using System;
using UnityEngine;

namespace Cydavia.Shapes
{
    /// <summary>
    /// A set of points laid out from an origin, such as the places of a row of pickups.
    /// </summary>
    [Serializable]
    public abstract class Shape
    {
        public abstract Vector3 GetCenterPosition(Vector3 origin);

        /// <summary>
        /// Calls back with each point and its index, in order.
        /// </summary>
        public abstract void TraversePositions(Vector3 origin, Action<Vector3, int> callback);
    }
}
