/*
 * Plays an unlock or upgrade popup with before and after icons and frames, a spinning flare, and
 * an animator clip chosen by the unlockNew flag. The clip starts after a short delay, and closing
 * is held back until the act finishes. A close request made earlier is remembered and carried out
 * at that point. Closing lifts the after icon out of the popup, destroys the rest, and flies the
 * icon to the target before both are destroyed.
 */
using DG.Tweening;
using Talratec;
using Talratec.Private;
using UnityEngine;
using UnityEngine.UI;

public class ShopUnlockPopup : PopupBehaviour {
	private readonly float ActDelay = 0.2f;
	private readonly float ActDuration = 1.5f;
	private readonly float ReturnDuration = 0.3f;

	[SerializeField]
	private Transform _flareTransform;
	[SerializeField]
	private Animator _animator;
	[SerializeField]
	private Image _beforeIcon;
	[SerializeField]
	private Image _afterIcon;
	[SerializeField]
	private Image _beforeFrame;
	[SerializeField]
	private Image _afterFrame;

	/// <summary>
	/// Becomes true only when the act finishes and false again as soon as closing starts, so
	/// CloseTween runs at most once.
	/// </summary>
	private bool _allowClose;
	/// <summary>
	/// Records any close request, including one made before closing was allowed.
	/// </summary>
	private bool _impatientClose;
	private bool _unlockNew;

	private Transform _targetTransform;

	private Tween _flareTween;
	private Sequence _returnTween;

	protected override void Awake() {
		base.Awake();
		_animator.enabled = false;
		// The flare turns 90 degrees per second, and Incremental loops add each turn onto the
		// last, so it keeps spinning.
		_flareTween = _flareTransform.DORotate( new Vector3( 0, 0, 90 ), 1f, RotateMode.Fast )
			.SetEase( Ease.Linear )
			.SetLoops( -1, LoopType.Incremental );
	}

	public void Construct( Transform target, Sprite beforeIcon, Sprite beforeFrame, Sprite afterIcon, Sprite afterFrame, bool grayScaleBefore = false, bool unlockNew = false ) {
		_unlockNew = unlockNew;
		_targetTransform = target;

		_beforeIcon.sprite = beforeIcon;
		_afterIcon.sprite = afterIcon;
		_beforeFrame.sprite = beforeFrame;
		_afterFrame.sprite = afterFrame;

		// The locked material marks a new unlock on the after icon and a level-0 skill on the
		// before icon.
		_afterIcon.material = unlockNew ? SingletonScriptableObject<MaterialFactory>.Instance.UILocked : null;
		_beforeIcon.material = grayScaleBefore ? SingletonScriptableObject<MaterialFactory>.Instance.UILocked : null;
	}

	protected override void OnClickPopupBackground() {
		Close();
	}
	public override void Close() {
		_impatientClose = true;
		if ( _allowClose ) {
			CloseTween();
		}
	}
	/// <summary>
	/// Left empty; teardown happens when the return sequence in CloseTween completes.
	/// </summary>
	protected override void OnPopupClosed() {
	}
	
	protected override void OnPopupShow() {
		base.OnPopupShow();
		StartAct();
	}
	protected override void OnDestroy() {
		base.OnDestroy();
		_flareTween.SafeKill();
		_returnTween.SafeKill();
	}

	private void StartAct() {		
		DOVirtual.DelayedCall( ActDelay, OnActBegin );
	}
	private void OnActBegin() {
		_animator.enabled = true;
		// The act begins 0.2 s after show and closing is allowed 1.5 s later, about 1.7 s after
		// show in total.
		_animator.Play( _unlockNew ? HashDictionary.Unlock : HashDictionary.Upgrade );
		DOVirtual.DelayedCall( ActDuration, OnActFinished );
		SingletonScriptableObject<EffectFactory>.Instance.ShopUnlockNew.CreateLocal( _afterIcon.transform );
	}
	private void OnActFinished() {
		_allowClose = true;
		if ( _impatientClose ) {
			Close();
		}
	}
	private void CloseTween() {
		_allowClose = false;
		// The after icon moves to the popup's parent before DestroyChildren runs, so it survives
		// and can fly to the target.
		_afterIcon.transform.SetParent( transform.parent );
		_afterIcon.transform.SetSiblingIndex( transform.GetSiblingIndex() );
		transform.DestroyChildren();
		_flareTween.SafeKill();
		_animator.enabled = false;

		// The popup's own transition plays in reverse while the icon returns.
		_transitionSequence.PlayBackwards();
		_returnTween = DOTween.Sequence();
		_returnTween.Append( _afterIcon.transform.DOMove( _targetTransform.position, ReturnDuration ).SetEase( Ease.Linear ) );
		_returnTween.Join( _afterIcon.transform.DOScale( new Vector3( 0.8f, 0.8f, 1 ), ReturnDuration ).SetEase( Ease.Linear ) );
		// The icon moves and shrinks to 0.8 over 0.3 s, then grows to 1 and back in two 0.09 s
		// yoyo steps, for about 0.48 s in total.
		_returnTween.Append( _afterIcon.transform.DOScale( new Vector3( 1, 1, 1 ), ReturnDuration * 0.3f ).SetEase( Ease.Linear ).SetLoops( 2, LoopType.Yoyo ) );
		_returnTween.OnComplete( () => {
			Destroy( gameObject );
			// The icon is destroyed separately because it is no longer a child of the popup.
			Destroy( _afterIcon.gameObject );
		} );
	}

	public static ShopUnlockPopup Create( Transform target, Sprite beforeIcon, Sprite beforeFrame, Sprite afterIcon, Sprite afterFrame, bool grayScaleBefore = false, bool unlockNew = false ) {
		var popup = PopupHelper.Open<ShopUnlockPopup>( SingletonScriptableObject<PrefabFactory>.Instance.ShopUnlockPopup, GameManager.MainCanvas.transform );
		popup.Construct( target, beforeIcon, beforeFrame, afterIcon, afterFrame, grayScaleBefore, unlockNew );
		return popup;
	}
}
