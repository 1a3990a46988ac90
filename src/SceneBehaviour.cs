using UnityEngine;

/// <summary>
/// Base of a scene's root object: Awake hands over to OnAwake, and OnDestroy kills the tweens
/// targeted at the object.
/// </summary>
public abstract class SceneBehaviour : MonoBehaviour
{
	void Awake()
	{
		OnAwake();
	}

	protected abstract void OnAwake();

	protected virtual void OnDestroy()
	{
		gameObject.KillTweens();
	}
}
