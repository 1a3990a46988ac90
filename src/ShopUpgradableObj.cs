/*
 * Bobs the object endlessly, 20 units up from its starting local Y and back over 0.3 s each way,
 * and kills the tween on destroy.
 */
using UnityEngine;
using DG.Tweening;
public class ShopUpgradableObj : MonoBehaviour {

	static readonly float MoveHeight = 20f;
	static readonly float MoveDuration = 0.3f;
	private Tween _tween;

	private void Start() {
		_tween = transform.DOLocalMoveY( transform.localPosition.y + MoveHeight, MoveDuration )
			.SetLoops( -1, LoopType.Yoyo )
			.SetEase( Ease.Linear );
	}

	private void OnDestroy() {
		_tween.SafeKill();
	}
}
