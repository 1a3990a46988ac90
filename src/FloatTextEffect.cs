using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pooled damage number: pops up to its scale, rises and fades out over its duration, then hands
/// itself back through the done callback.
/// </summary>
public class FloatTextEffect : MonoBehaviour
{
	static readonly float PopPart = 0.25f;
	static readonly float FloatHeight = Configs.TileHeight;

	[SerializeField] Text _text;

	Canvas _canvas;
	Sequence _sequence;

	void Awake()
	{
		_canvas = GetComponentInChildren<Canvas>();
	}

	void OnDestroy()
	{
		_sequence.SafeKill();
	}

	public void PlayDamageText(Vector3 position, int damage, int sortingOrder, Action<GameObject> onDone, float scale, float duration)
	{
		_sequence.SafeKill();

		_text.text = damage.ToString();
		_text.SetAlpha(1f);
		_canvas.sortingOrder = sortingOrder;

		transform.position = position;
		transform.localScale = Vector3.zero;

		// Pops up over the first quarter, rises the whole time and fades over the second half.
		_sequence = DOTween.Sequence();
		_sequence.Append(transform.DOScale(scale, duration * PopPart).SetEase(Ease.OutBack));
		_sequence.Join(transform.DOMoveY(position.y + FloatHeight, duration).SetEase(Ease.OutSine));
		_sequence.Insert(duration * 0.5f, _text.DOFade(0f, duration * 0.5f));
		_sequence.OnComplete(() =>
		{
			onDone(gameObject);
		});
	}
}
