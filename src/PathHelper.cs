using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waypoint paths laid in the scene: a path object's children, in order, are its points. The points
/// are read once per scene; Clear drops them when the scene closes.
/// </summary>
public static class PathHelper
{
	static readonly Dictionary<Transform, Vector3[]> _paths = new Dictionary<Transform, Vector3[]>();

	public static Vector3[] GetPoints(Transform path)
	{
		Vector3[] points;
		if (!_paths.TryGetValue(path, out points))
		{
			points = new Vector3[path.childCount];
			for (int i = 0; i < points.Length; ++i)
			{
				points[i] = path.GetChild(i).position;
			}
			_paths.Add(path, points);
		}
		return points;
	}

	public static void Clear()
	{
		_paths.Clear();
	}
}
