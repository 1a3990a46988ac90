/*
 * Coin item whose collection first hides it and plays a Disappear animation, then destroys it
 * after 0.6 s.
 */
using UnityEngine;

public class Coin : Item
{
	#region Properties
	public override ItemType Type { get { return ItemType.Coin; } }
	#endregion

	#region MonoBehaviour
	protected override void OnStart()
	{
		base.OnStart();
	}
	#endregion

	#region Private
	private void OnHide()
	{
		Collider2D col = GetComponent<Collider2D>();
		Animator animator = GetComponentInChildren<Animator>();
		col.enabled = false;
		animator.SetTrigger(TriggerHelper.Disappear);
	}
	#endregion

	#region Override
	public override void OnCollected()
	{
		OnHide();
		// The delay lets the Disappear animation play before Item.OnCollected destroys the object.
		gameObject.PlayAction(DelayAction.Create(0.6f), () =>
		{
			base.OnCollected();
		}, true);
	}
	#endregion
}
