using UnityEngine;

/// <summary>
/// The level root in the scene: its areas in play order. An area starts once the player walks into
/// it after the one before is cleared; clearing the last one finishes the stage.
/// </summary>
public class Stage : MonoBehaviour
{
	[SerializeField] Area[] _areas = new Area[0];

	int _currentIndex = 0;
	bool _waitingNextArea = false;

	public Area CurrentArea
	{
		get { return _areas[_currentIndex]; }
	}
	public int CurrentAreaIndex
	{
		get { return _currentIndex; }
	}

	/// <summary>
	/// Sets up the stage to start in startArea. Each area's checkpoint gets Id index + 1, so the
	/// saved checkpoint Id - 1 is the area to resume in; checkpoints up to startArea are already on
	/// and the player is moved beside the one of startArea.
	/// </summary>
	public void Construct(int startArea)
	{
		_currentIndex = startArea;
		_waitingNextArea = false;

		for (int i = 0; i < _areas.Length; ++i)
		{
			Area area = _areas[i];
			area.Construct(i < startArea);

			Checkpoint checkpoint = area.Checkpoint;
			if (checkpoint != null)
			{
				checkpoint.Id = i + 1;
				checkpoint.Construct(i <= startArea);
			}
		}

		Checkpoint startCheckpoint = CurrentArea.Checkpoint;
		if (startArea > 0 && startCheckpoint != null)
		{
			Vector3 position = startCheckpoint.transform.position;
			MainGame.MainPlayer.transform.SetPositionXY(position.x + Configs.PlayerCheckpointOffsetX, position.y);
		}
	}

	public void Play()
	{
		StartArea();
	}

	/// <summary>
	/// The x range the camera may show: the current area while it plays, widened by the next area
	/// once it is cleared.
	/// </summary>
	public void GetCameraRange(out float left, out float right)
	{
		Area area = CurrentArea;
		left = area.Left;
		right = area.Right;

		if (area.IsFinished && _currentIndex + 1 < _areas.Length)
		{
			Area next = _areas[_currentIndex + 1];
			left = Mathf.Min(left, next.Left);
			right = Mathf.Max(right, next.Right);
		}
	}

	void Update()
	{
		if (!_waitingNextArea)
			return;

		Player player = MainGame.MainPlayer;
		if (player != null && _areas[_currentIndex + 1].Contains(player.transform.position.x))
		{
			_waitingNextArea = false;
			_currentIndex++;
			StartArea();
		}
	}

	void StartArea()
	{
		Area area = CurrentArea;
		Messenger.Broadcast(EventID.AreaStarted, area);
		area.Play(_currentIndex == _areas.Length - 1, OnAreaFinished);
	}

	void OnAreaFinished(Area area)
	{
		Messenger.Broadcast(EventID.AreaFinished, area);

		if (_currentIndex == _areas.Length - 1)
		{
			Messenger.Broadcast(EventID.StageFinished, this);
		}
		else
		{
			_waitingNextArea = true;
		}
	}
}
