/*
 * Pauses the game from Awake by setting MainGame.Paused and showing the overlay; the resume button
 * and a background tap both call Close, and OnPopupClosed hides the overlay and unpauses.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pauses the game while open, with the map darkened; resume closes it, home leaves the stage.
/// </summary>
public class PausePopup : PopupBehaviour
{
    [SerializeField]
    private Button _btnResume;
    [SerializeField]
    private Button _btnHome;

    protected override void Awake()
    {
        base.Awake();

        _btnResume.onClick.AddListener(Close);
        _btnHome.onClick.AddListener(OnClickHome);

        MainGame.Paused = true;
        MainGame.ShowPauseGameOverlay();
    }

    protected override void OnClickPopupBackground()
    {
        Close();
    }

    protected override void OnPopupClosed()
    {
        MainGame.HidePauseGameOverlay();
        MainGame.Paused = false;

        base.OnPopupClosed();
    }

    private void OnClickHome()
    {
        // Home does not call Close, so this path leaves the Paused flag set in Awake untouched.
        TransitionManager.LoadStageSelection();
    }

    public static PausePopup Create(Transform parent)
    {
        // Built from the PrefabFactory's PausePopup prefab under parent.
        return PopupHelper.Open<PausePopup>(SingletonScriptableObject<PrefabFactory>.Instance.PausePopup, parent);
    }
}
