using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A section of the stage, from its x to x + width. It plays its waves one after another (each a
/// child object whose target enemies must all die) and is finished once the last wave is cleared.
/// </summary>
public class Area : MonoBehaviour
{
	[SerializeField] float _width = 18;
	[SerializeField] HDirection _nextDirection = HDirection.Right;
	[SerializeField] Checkpoint _checkpoint;
	[SerializeField] GameObject[] _waves = new GameObject[0];
	/// <summary>
	/// Walls that keep the player inside while the area plays.
	/// </summary>
	[SerializeField] GameObject _blocks;

	List<Enemy> _targets = new List<Enemy>();
	int _waveIndex = -1;
	bool _isLastArea;
	bool _isFinished;
	Action<Area> _onFinished;

	/// <summary>
	/// The way on to the next area, shown by the GO GO arrow; None for the last one.
	/// </summary>
	public HDirection NextDirection
	{
		get { return _nextDirection; }
	}
	public Checkpoint Checkpoint
	{
		get { return _checkpoint; }
	}
	public float Left
	{
		get { return transform.position.x; }
	}
	public float Right
	{
		get { return transform.position.x + _width; }
	}
	public bool IsFinished
	{
		get { return _isFinished; }
	}

	/// <summary>
	/// Waves wait hidden until the area plays; an area passed before a resumed checkpoint is
	/// finished at once and its waves never come.
	/// </summary>
	public void Construct(bool passed)
	{
		_isFinished = passed;
		for (int i = 0; i < _waves.Length; ++i)
		{
			_waves[i].SetActive(false);
		}
		SetBlocks(false);
	}

	public void Play(bool isLastArea, Action<Area> onFinished)
	{
		_isLastArea = isLastArea;
		_onFinished = onFinished;
		SetBlocks(true);

		Messenger.AddListener<Enemy>(EventID.EnemyDied, OnEnemyDied);

		StartWave(0);
	}

	public bool Contains(float x)
	{
		return x >= Left && x <= Right;
	}

	void OnDestroy()
	{
		Messenger.RemoveListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
	}

	void StartWave(int index)
	{
		_waveIndex = index;
		if (index >= _waves.Length)
		{
			Finish();
			return;
		}

		if (_isLastArea && index > 0 && index == _waves.Length - 1)
		{
			TextManager.ShowHighlight(HighlightText.FinalWave);
		}

		GameObject wave = _waves[index];
		wave.SetActive(true);

		_targets.Clear();
		Enemy[] enemies = wave.GetComponentsInChildren<Enemy>();
		for (int i = 0; i < enemies.Length; ++i)
		{
			if (enemies[i].IsTarget)
			{
				_targets.Add(enemies[i]);
			}
		}

		// A wave without targets gives way to the next at once.
		if (_targets.Count == 0)
		{
			StartWave(index + 1);
		}
	}

	void OnEnemyDied(Enemy enemy)
	{
		if (_targets.Remove(enemy) && _targets.Count == 0)
		{
			// The next wave comes at the end of the frame, after every listener of this death.
			int next = _waveIndex + 1;
			Scheduler.Add(() => StartWave(next));
		}
	}

	void Finish()
	{
		Messenger.RemoveListener<Enemy>(EventID.EnemyDied, OnEnemyDied);

		_isFinished = true;
		SetBlocks(false);

		_onFinished(this);
	}

	void SetBlocks(bool active)
	{
		if (_blocks != null)
		{
			_blocks.SetActive(active);
		}
	}
}
