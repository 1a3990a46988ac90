using UnityEngine;

/// <summary>
/// The arrow at the screen edge pointing at an off-screen target enemy; MainGame places and turns
/// it. It starts hidden.
/// </summary>
public class EnemyNavigation : MonoBehaviour
{
    public bool IsShow
    {
        get { return gameObject.activeSelf; }
    }

    private void Awake()
    {
        SetShow(false);
    }

    public void SetShow(bool show)
    {
        gameObject.SetActive(show);
    }
}
