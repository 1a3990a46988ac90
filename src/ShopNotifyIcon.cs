/*
 * Shows a shop notification badge for one category, with a looping pulse, and hides itself when
 * its count is zero. It listens for the shop notification event from Awake and refreshes once in
 * Start. OnDestroy kills the tween and removes the listener.
 */
using DG.Tweening;
using Talratec;
using UnityEngine;
using UnityEngine.UI;

public class ShopNotifyIcon : MonoBehaviour {
	[System.Serializable]
	public enum NotifyIconType {
		Costume,
		Misc
	}

	[SerializeField]
	private NotifyIconType _type;
	[SerializeField]
	private Text _txtNotifyCount;

	private Tween _tween;

	private void Awake() {
		_tween = transform.DOScale( 1.1f, 0.5f )
			.SetLoops( -1, LoopType.Yoyo )
			.SetEase( Ease.Linear );
		Messenger.AddListener( EventID.ShopNotificationUpdated, UpdateNotificationUI );
	}
	private void Start() {
		UpdateNotificationUI();
	}
	private void UpdateNotificationUI() {
		int count = 0;
		switch ( _type ) {
			case NotifyIconType.Costume:
				// Costume adds the normal and high counts, while Misc shows only the low count.
				// For example, 2 normal and 1 high shows 3.
				count = ShopNotificationManager.NumNotificationNormal + ShopNotificationManager.NumNotificationHigh;
				break;
			case NotifyIconType.Misc:
				count = ShopNotificationManager.NumNotificationLow;
				break;
			default:
				break;
		}
		_txtNotifyCount.text = count.ToString();
		// The listener is removed only in OnDestroy, so it stays registered while the badge is
		// hidden.
		gameObject.SetActive( count > 0 );
	}
	private void OnDestroy() {
		_tween.SafeKill();
		Messenger.RemoveListener( EventID.ShopNotificationUpdated, UpdateNotificationUI );
	}
}
