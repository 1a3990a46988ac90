using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays the one-shot effects of a stage under the effect parent and darkens the map on demand.
/// Effects without an AutoDestroy of their own are removed after Configs.EffectMinTime.
/// </summary>
public static class EffectManager
{
	static readonly float MapOverlayAlpha = 160 / 255.0f;
	static readonly float MapOverlayDuration = 0.2f;

	static Transform _parentTransform;

	static GameObject _mapOverlay;
	static Tween _mapOverlayTween;

	public static Transform ParentTransform
	{
		set { _parentTransform = value; }
	}

	/// <summary>
	/// Forgets the scene's objects; called when the stage scene closes.
	/// </summary>
	public static void Destroy()
	{
		_parentTransform = null;
		_mapOverlay = null;
		_mapOverlayTween.SafeKill();
		_mapOverlayTween = null;
	}

	/// <summary>
	/// Plays the effect on the target, following it.
	/// </summary>
	public static GameObject PlayEffect(GameObject prefab, Transform target)
	{
		return SetLifeTime(prefab.CreateWithLocalPosition(target));
	}

	/// <summary>
	/// Plays the effect at a world position.
	/// </summary>
	public static GameObject PlayEffect(GameObject prefab, Vector3 position)
	{
		return SetLifeTime(prefab.Create(_parentTransform, position));
	}

	/// <summary>
	/// Plays the effect at a world position moved by the prefab's own position, as its offset.
	/// </summary>
	public static GameObject PlayEffectAtOffset(GameObject prefab, Vector3 position)
	{
		return PlayEffect(prefab, position + prefab.transform.position);
	}

	/// <summary>
	/// The air attack effect rides on the attack and goes with it, so it gets no life time.
	/// </summary>
	public static GameObject PlayAirAttack(GameObject prefab, Transform target)
	{
		return prefab.CreateLocal(target);
	}

	public static GameObject PlayLandingEffect(Transform owner)
	{
		return PlayEffect(SingletonScriptableObject<EffectFactory>.Instance.Landing, owner.position);
	}

	public static void ProcessMaskEffectParticleSystem(GameObject obj)
	{
		ParticleSystemRenderer[] renderers = obj.GetComponentsInChildren<ParticleSystemRenderer>(true);
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
		}
	}

	public static void ProcessMaskEffectSpriteRenderer(GameObject obj)
	{
		SpriteRenderer[] renderers = obj.GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
		}
	}

	/// <summary>
	/// Fades in a dark layer over the map, under the characters.
	/// </summary>
	public static void ShowMapOverlay()
	{
		if (_mapOverlay == null)
		{
			Camera camera = Camera.main;
			_mapOverlay = SingletonScriptableObject<EffectFactory>.Instance.MapOverlay.Create(camera.transform);
			// At the camera's x and y, on the map plane.
			_mapOverlay.transform.localPosition = new Vector3(0, 0, -camera.transform.localPosition.z);

			SpriteRenderer renderer = _mapOverlay.GetComponent<SpriteRenderer>();
			_mapOverlay.transform.localScale = renderer.GetScale(CameraHelper.GetWidth(camera), CameraHelper.GetHeight(camera));
			renderer.sortingLayerID = Constants.SortingLayerCharacterID;
			renderer.sortingOrder = -1;

			Color color = Color.black;
			color.a = 0;
			renderer.color = color;

			// Kept after it completes so Hide plays it backwards and the next Show forwards again.
			_mapOverlayTween = DOTween.To((float a) =>
			{
				color.a = a;
				renderer.color = color;
			}, 0, MapOverlayAlpha, MapOverlayDuration).SetAutoKill(false);
			_mapOverlayTween.onRewind = () =>
			{
				_mapOverlay.SetActive(false);
			};
		}
		else
		{
			_mapOverlay.SetActive(true);
			_mapOverlayTween.PlayForward();
		}
	}

	public static void HideMapOverlay()
	{
		if (_mapOverlayTween != null)
		{
			_mapOverlayTween.PlayBackwards();
		}
	}

	static GameObject SetLifeTime(GameObject effect)
	{
		if (effect.GetComponent<AutoDestroy>() == null)
		{
			Object.Destroy(effect, Configs.EffectMinTime);
		}
		return effect;
	}
}
