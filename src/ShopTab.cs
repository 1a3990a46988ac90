/*
 * Base for shop tabs: shows or hides a content root, and on show points the shared shop scroll
 * rect at it. Init starts the tab hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopTab : MonoBehaviour {
	[SerializeField]
	protected GameObject _contentRoot;

	public virtual void Focus() {
		SetEnabled( true );
	}
	public virtual void Unfocus() {
		SetEnabled( false );
	}
	protected virtual void SetEnabled( bool enabled ) {
		_contentRoot.SetActive( enabled );
		if ( enabled ) {
			// Zeroing velocity keeps scroll momentum from carrying over into the new content.
			ShopManager.Instance.ScrollRect.velocity = Vector2.zero;
			ShopManager.Instance.ScrollRect.content = _contentRoot.GetComponent<RectTransform>();
		}
	}
	public virtual void Init() {
		SetEnabled( false );
	}
}
