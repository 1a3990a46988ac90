using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows the game's texts: a highlight banner in the middle of the HUD, and small notifications
/// that pop up at a world position. Each prefab holds one child per text value, named after it;
/// only that child is shown.
/// </summary>
public static class TextManager
{
	static readonly float HighlightInDuration = 0.3f;
	static readonly float HighlightHoldDuration = 1.2f;
	static readonly float HighlightOutDuration = 0.3f;

	static readonly float NotificationPopDuration = 0.2f;
	static readonly float NotificationDuration = 1.0f;
	static readonly float NotificationHeight = Configs.TileHeight;

	static GameObject _highlight;
	static Sequence _highlightSequence;

	/// <summary>
	/// A new highlight replaces the one still on screen.
	/// </summary>
	public static void ShowHighlight(HighlightText text)
	{
		if (_highlight != null)
		{
			_highlightSequence.SafeKill();
			UnityEngine.Object.Destroy(_highlight);
		}

		GameObject highlight = SingletonScriptableObject<PrefabFactory>.Instance.Highlight.CreateUI(GameManager.MainCanvas);
		ShowOnly(highlight.transform, text.ToString());
		_highlight = highlight;

		Transform transform = highlight.transform;
		transform.localScale = Vector3.zero;

		_highlightSequence = DOTween.Sequence();
		_highlightSequence.Append(transform.DOScale(1f, HighlightInDuration).SetEase(Ease.OutBack));
		_highlightSequence.AppendInterval(HighlightHoldDuration);
		_highlightSequence.Append(transform.DOScale(0f, HighlightOutDuration).SetEase(Ease.InBack));
		_highlightSequence.OnComplete(() =>
		{
			UnityEngine.Object.Destroy(highlight);
		});
	}

	/// <summary>
	/// The notification pops up at position, rises a tile and shrinks away; onDone gets it just
	/// before it is destroyed.
	/// </summary>
	public static void ShowNotification(NotificationText text, Vector3 position, Action<GameObject> onDone = null)
	{
		GameObject notification = SingletonScriptableObject<PrefabFactory>.Instance.Notification.Create(position);
		ShowOnly(notification.transform, text.ToString());

		Transform transform = notification.transform;
		transform.localScale = Vector3.zero;

		Sequence sequence = DOTween.Sequence();
		sequence.Append(transform.DOScale(1f, NotificationPopDuration).SetEase(Ease.OutBack));
		sequence.Join(transform.DOMoveY(position.y + NotificationHeight, NotificationDuration).SetEase(Ease.OutSine));
		sequence.Append(transform.DOScale(0f, NotificationPopDuration).SetEase(Ease.InBack));
		sequence.OnComplete(() =>
		{
			if (onDone != null)
			{
				onDone(notification);
			}
			UnityEngine.Object.Destroy(notification);
		});
	}

	static void ShowOnly(Transform root, string name)
	{
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform child = root.GetChild(i);
			child.gameObject.SetActive(child.name == name);
		}
	}
}
