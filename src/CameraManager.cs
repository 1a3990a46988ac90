using UnityEngine;

/// <summary>
/// The stage camera: after OnStart it follows the player along x, kept inside the stage's camera
/// range, with the player a third of the screen in from the side it comes from; shakes are added
/// on top.
/// </summary>
public class CameraManager : SimpleSingleton<CameraManager>
{
	static readonly float FollowSpeed = 5.0f;
	/// <summary>
	/// Sideways lean of a down shake towards the facing side.
	/// </summary>
	static readonly float DownShakeTilt = 0.3f;

	Camera _camera;
	Stage _stage;
	Vector3 _shake;
	float _lookAhead = 1;
	bool _started = false;

	public static float CameraLeft
	{
		get { return _instance.transform.position.x - _instance.HalfWidth; }
	}
	public static float CameraRight
	{
		get { return _instance.transform.position.x + _instance.HalfWidth; }
	}
	public static float CameraBottom
	{
		get { return _instance.transform.position.y - _instance._camera.orthographicSize; }
	}
	public static float CameraTop
	{
		get { return _instance.transform.position.y + _instance._camera.orthographicSize; }
	}

	float HalfWidth
	{
		get { return CameraHelper.GetWidth(_camera) * 0.5f; }
	}

	/// <summary>
	/// Whether the collider reaches into the camera rectangle shrunk by the paddings.
	/// </summary>
	public static bool IsInCamera(Collider2D collider, float hPadding = 0, float vPadding = 0)
	{
		Bounds bounds = collider.bounds;
		return bounds.max.x > CameraLeft + hPadding && bounds.min.x < CameraRight - hPadding &&
			bounds.max.y > CameraBottom + vPadding && bounds.min.y < CameraTop - vPadding;
	}

	public static bool IsOutOfCamera(Collider2D collider)
	{
		return !IsInCamera(collider);
	}

	protected override void Awake()
	{
		base.Awake();
		_camera = GetComponent<Camera>();
	}

	public void OnStart()
	{
		_stage = FindObjectOfType<Stage>();
		_started = true;
	}

	public void DownShake(HDirection direction)
	{
		ShakeManager.Add(new Vector3(direction.ToValue() * DownShakeTilt, -1, 0));
	}

	public void ElasticShake(Vector3 direction)
	{
		ShakeManager.Add(direction);
	}

	void LateUpdate()
	{
		// Until OnStart the camera stays where the scene and MainGame put it; last frame's shake is
		// taken off before the new one is added.
		Vector3 position = transform.position - _shake;
		if (_started)
		{
			position.x = Follow(position.x);
		}

		_shake = ShakeManager.GetOffset(Time.deltaTime);
		transform.position = position + _shake;
	}

	float Follow(float x)
	{
		Player player = MainGame.MainPlayer;
		if (player == null)
			return x;

		float halfWidth = HalfWidth;
		if (_stage != null)
		{
			HDirection next = _stage.CurrentArea.NextDirection;
			if (next != HDirection.None)
			{
				_lookAhead = next.ToValue();
			}
		}

		// A third of the screen from the edge: the centre is halfWidth / 3 ahead of the player.
		float target = player.transform.position.x + _lookAhead * halfWidth / 3;

		if (_stage != null)
		{
			float left, right;
			_stage.GetCameraRange(out left, out right);
			target = right - left > halfWidth * 2 ?
				Mathf.Clamp(target, left + halfWidth, right - halfWidth) :
				(left + right) * 0.5f;
		}

		return Mathf.Lerp(x, target, Mathf.Min(1, FollowSpeed * Time.deltaTime));
	}
}
