/*
 * Checkpoint that activates once when the player enters its trigger. Construct(true) sets it up as
 * already activated: it disables the collider and queues the On trigger. LateUpdate keeps setting
 * the queued trigger until the animator reaches the "Bouncing" state. Activation plays the sound
 * and effect, broadcasts the event, updates missions, saves, and then shows an interstitial
 * followed by a notification.
 */
using DG.Tweening;
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	#region Fields
	private Animator _animator;
	/// <summary>
	/// Holds the trigger to keep sending, or TriggerHelper.Null when there is none.
	/// </summary>
	private int _nextTrigger = TriggerHelper.Null;
	#endregion

	#region Properties
	public int Id { get; set; }
	#endregion

	#region Public
	public void Construct(bool on)
	{
		Collider2D col = GetComponent<Collider2D>();
		// An activated checkpoint has no enabled collider, so the player cannot trigger it again.
		col.enabled = !on;

		if (on)
		{
			_animator = GetComponentInChildren<Animator>();
			_nextTrigger = TriggerHelper.On;
		}
	}
	#endregion

	#region MonoBehaviour
	void OnDestroy()
	{
		gameObject.KillTweens();
	}

	void LateUpdate()
	{
		// The animator is cached only in Construct(true), which is also the only place that sets a
		// trigger here.
		if (_nextTrigger != TriggerHelper.Null)
		{
			if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Bouncing"))
				_nextTrigger = TriggerHelper.Null;
			else
				_animator.SetTrigger(_nextTrigger);
		}
	}
	#endregion

	#region Colliders functions
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.IsPlayer())
		{
			Collider2D selfCol = GetComponent<Collider2D>();
			// Disabled first so this block runs once per checkpoint.
			selfCol.enabled = false;

			Animator animator = GetComponentInChildren<Animator>();
			animator.SetTrigger(TriggerHelper.Appear);

			SoundManager.PlaySound(SoundID.CheckpointAppear);
			EffectManager.PlayEffect(SingletonScriptableObject<EffectFactory>.Instance.CheckpointAppear, transform);
			Messenger.Broadcast(EventID.CheckpointTriggered, this);

			// Check mission
			MissionManager.OnHitCheckpoint();

			// Save data
			GameDataManager.SaveLocal();

			// Show Ads
			gameObject.DelayCall(0.5f, () =>
			{
				// The notification waits until the interstitial call completes, 0.5 s after
				// activation.
				MainGame.Instance.ShowInterstitial(() =>
				{
					TextManager.ShowNotification(NotificationText.Saved, transform.position);
				});
			});
		}
	}
	#endregion
}
