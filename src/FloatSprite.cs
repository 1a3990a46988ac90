/*
 * Shows pooled sprites that scale in while rising, idle, then rise further while fading, and
 * return to the pool. The pool is shared and created on the first Create. A static list holds
 * every instance that has run Awake and is used for draw order and for ClearPool.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FloatSprite : MonoBehaviour
{
	#region Constants
	private const int StartOrder = 10;
	#endregion

	#region Static fields
	private static BasePool _basePool;
	/// <summary>
	/// Entries are added in Awake and removed only by ClearPool.
	/// </summary>
	private static List<FloatSprite> _floatSprites = new List<FloatSprite>();
	#endregion

	#region Fields
	private SpriteRenderer _spriteRenderer;
	private Sequence _sequence;
	#endregion

	#region Properties
	public Sequence Sequence { get { return _sequence; } }
	#endregion

	#region Static
	public static void ClearPool()
	{
		if (_basePool == null)
			return;

		// _basePool stays non-null after this, so InitPool does not build a new pool.
		_basePool.Clear();

		for (int i = 0; i < _floatSprites.Count; ++i)
		{
			// Completes running sequences so no tween keeps driving a sprite after the list is
			// cleared.
			if (_floatSprites[i].Sequence != null)
				_floatSprites[i].Sequence.Complete();
		}

		_floatSprites.Clear();
	}

	private static void InitPool()
	{
		if (_basePool != null)
			return;

		_basePool = new BasePool(SingletonScriptableObject<PrefabFactory>.Instance.FloatSprite, 0);
	}

	public static void Create(Sprite sprite, Vector3 spawnPos)
	{
		InitPool();
		_basePool.GetObject().GetComponent<FloatSprite>().DoFloat(sprite, spawnPos);
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_floatSprites.Add(this);
	}
	#endregion

	#region Public
	public void DoFloat(Sprite sprite, Vector3 spawnPos)
	{
		// Draw order rises with the number of active float sprites, e.g. three active gives order
		// 13.
		_spriteRenderer.sortingOrder = StartOrder + NumFloatSpriteActive();
		_spriteRenderer.sprite = sprite;
		// A pooled object comes back faded to zero and scaled as left, so alpha and scale are
		// reset.
		_spriteRenderer.SetAlpha(1f);

		transform.position = spawnPos;
		transform.localScale = Vector3.zero;

		ItemConfig config = SingletonScriptableObject<ItemConfig>.Instance;
		float duration = config.FloatUpDuration.Random;
		float height = config.FloatUpHeight.Random;

		_sequence = DOTween.Sequence();

		// Float up
		_sequence.Append(transform.DOMoveY(transform.position.y + height, duration));
		_sequence.Join(transform.DOScale(1f, duration).SetEase(Ease.OutBack));

		// Fade
		_sequence.Append(transform.DOMoveY(transform.position.y + height + config.FloatFadeHeight, config.FloatFadeDuration).SetDelay(config.FloatIdleDuration));
		_sequence.Join(_spriteRenderer.DOFade(0f, config.FloatFadeDuration));

		_sequence.OnComplete(() =>
		{
			_basePool.ReturnObject(gameObject);
		});
	}
	#endregion

	#region Private
	private int NumFloatSpriteActive()
	{
		int count = 0;
		for (int i = 0; i < _floatSprites.Count; ++i)
		{
			if (_floatSprites[i].gameObject.activeInHierarchy)
				count++;
		}

		return count;
	}
	#endregion
}
