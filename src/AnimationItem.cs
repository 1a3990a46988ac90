/*
 * Plays a looping sprite animation on this object's SpriteRenderer, with an optional blink that
 * turns the renderer on and off. Construct gets the frames from AnimationItemConfig by type and
 * level and resets the timers. Start does the same from the serialized fields only if nothing has
 * built the item yet. Update advances frames and blink toggles on real time.
 */
using UnityEngine;

public class AnimationItem : MonoBehaviour
{
	#region Fields
	[SerializeField]
	private ItemType _type = ItemType.Coin;

	[SerializeField]
	private int _level = 1;


	[SerializeField]
	private AnimationItemConfig _config;

	private SpriteRenderer _spriteRenderer;

	private Sprite[] _sprites;

	private int _frameCount;
	private int _currentFrame;
	private float _frameDuration;
	private float _frameTime;

	private float _blinkDuration;
	private float _blinkTime = -1;

	private bool _isVisible;
	#endregion

	#region Properties
	public int SortingLayerID
	{
		set { _spriteRenderer.sortingLayerID = value; }
	}

	public string SortingLayerName
	{
		set { _spriteRenderer.sortingLayerName = value; }
	}

	public int CurrentFrame
	{
		set
		{
			// Wraps the index into range, e.g. 7 with 5 frames shows frame 2.
			_currentFrame = value % _frameCount;
			_spriteRenderer.sprite = _sprites[_currentFrame];
		}
	}
	#endregion

	#region MonoBehaviour
	/// <summary>
	/// Construct uses this renderer, so Construct must not run before Awake.
	/// </summary>
	void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Start()
	{
		if (_sprites == null)
			Construct(_type, _level, 0);

	}
	#endregion

	#region Public
	public void Construct(ItemType type, int level, int startFrameIndex)
	{
		_sprites = _config.GetSprites(type, level);
		_frameCount = _sprites.Length;
		_frameDuration = GetDuration(_config.Samples, _config.KeyframeStep);
		// A negative start index picks a random frame; otherwise it wraps, e.g. 6 with 4 frames
		// starts at frame 2.
		_currentFrame = startFrameIndex < 0 ? Random.Range(0, _frameCount) : startFrameIndex % _frameCount;
		_spriteRenderer.sprite = _sprites[_currentFrame];

		// Show
		if (!_isVisible)
		{
			_isVisible = true;
			_spriteRenderer.enabled = true;
		}

		// Reset
		_frameTime = 0;
		// -1 ends any blink started by an earlier Blink call.
		_blinkTime = -1;
	}

	public void Blink()
	{
		_frameDuration = GetDuration(_config.BlinkSamples, _config.BlinkSpriteKeyframeStep);
		_blinkDuration = GetDuration(_config.BlinkSamples, _config.BlinkAlphaKeyframeStep);

		_blinkTime = 0;
		// Toggling starts from the renderer's current state.
		_isVisible = _spriteRenderer.enabled;
	}
	#endregion

	#region Private
	private float GetDuration(int samples, int keyframeStep)
	{
		// Seconds per step, e.g. 10 / 120 is about 0.083 s, or 12 frames a second.
		return (float) keyframeStep / samples;
	}
	#endregion

	#region Update
	void Update()
	{
		float deltaTime = Time.deltaTime;
		float timeScale = Time.timeScale;

		// Because when pause, timeScale = 0. -> DeltaTime = 0
		if (timeScale > 0)
			deltaTime /= timeScale;
		else deltaTime = Time.unscaledDeltaTime;


		// For sprite
		_frameTime += deltaTime;
		if (_frameTime >= _frameDuration)
		{
			// Catches up after a long frame: 0.2 s of frame time with 0.083 s frames advances two
			// frames and keeps 0.033 s.
			do
			{
				_currentFrame++;
				if (_currentFrame >= _frameCount)
					_currentFrame = 0;

				_frameTime -= _frameDuration;
			} while (_frameTime >= _frameDuration);

			_spriteRenderer.sprite = _sprites[_currentFrame];
		}

		// For Alpha
		if (_blinkTime >= 0)
		{
			_blinkTime += deltaTime;
			if (_blinkTime >= _blinkDuration)
			{
				// An even number of toggles in one frame leaves visibility unchanged, and the
				// renderer is set only once.
				do
				{
					_isVisible = !_isVisible;
					_blinkTime -= _blinkDuration;
				} while (_blinkTime >= _blinkDuration);

				_spriteRenderer.enabled = _isVisible;
			}
		}
	}
	#endregion
}
