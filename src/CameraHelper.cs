/*
 * Computes the world extents of an orthographic camera: height is twice orthographicSize, width is
 * that height times aspect, and GetAABB centres both on the camera position.
 */
using UnityEngine;

/// <summary>
/// World extents of an orthographic camera.
/// </summary>
public static class CameraHelper
{
	public static float GetHeight(Camera camera)
	{
		return camera.orthographicSize * 2;
	}

	public static float GetWidth(Camera camera)
	{
		return GetHeight(camera) * camera.aspect;
	}

	public static void GetAABB(Camera camera, out float left, out float bottom, out float right, out float top)
	{
		Vector3 center = camera.transform.position;
		float halfWidth = GetWidth(camera) * 0.5f;
		// Half the height is orthographicSize itself. For example, a size of 5 at y 0 gives bottom
		// -5 and top 5.
		float halfHeight = camera.orthographicSize;

		left = center.x - halfWidth;
		right = center.x + halfWidth;
		bottom = center.y - halfHeight;
		top = center.y + halfHeight;
	}
}
