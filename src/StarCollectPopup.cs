/*
 * Shows the collected-star count. Awake reads the appear and disappear clip lengths, Start turns
 * on every star except the newest, and after the appear clip the newest star plays its own appear
 * animation. The popup plays its disappear clip after lifeTime seconds and destroys itself once
 * that clip's length has also passed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarCollectPopup : MonoBehaviour
{
	Animator _animator;

	static float lifeTime = 1.5F;

	float appearLength;

	public Animator[] starAnimators = new Animator[3];
	public GameObject[] starObjs = new GameObject[3];

	float disappearLength;
	void Awake()
	{
		_animator = GetComponent<Animator>();
		appearLength = _animator.GetLength("Appear3Stars");
		disappearLength = _animator.GetLength("Disappear3Stars");
	}

	void Start()
	{
		gameObject.DelayCall(appearLength, OnPopupShow, true);

		for (int i = 0; i < StarFlagHelper.Count(Star.CollectedStarFlag) - 1; i++)
		{
			starObjs[i].SetActive(true);
		}
	}

	void OnPopupShow()
	{
		// The newest star is the last counted one; with two stars collected, star 0 is already on
		// and star 1 animates in.
		int idx = StarFlagHelper.Count(Star.CollectedStarFlag) - 1;
		starObjs[idx].SetActive(true);
		starAnimators[idx].enabled = true;
		starAnimators[idx].Play(HashDictionary.Appear);

		gameObject.DelayCall(disappearLength + lifeTime, OnPopupClosed, true);

		gameObject.DelayCall(lifeTime, () =>
		{
			_animator.Play(HashDictionary.Disappear3Stars);
		}, true);
	}

	void OnPopupClosed()
	{
		Destroy(gameObject);
	}

	public void SetStar()
	{
		for (int i = 0; i < StarFlagHelper.Count(Star.CollectedStarFlag) - 1; i++)
		{
			starObjs[i].SetActive(true);
		}

	}

	void OnDestroy()
	{
		gameObject.KillTweens();
	}

	public static void CreateStarCollectPopup(StarFlag currentCollected, StarFlag newCollected)
	{
		Instantiate(SingletonScriptableObject<PrefabFactory>.Instance.
			StarCollectPopup, GameManager.MainCanvas.transform, false);
	}
}
