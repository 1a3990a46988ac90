using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scenes and prefabs of the missions, the shop's buy button and the message popup hold,
/// laid out for the tests of missions, purchases and ads.
/// </summary>
public abstract class MetaScene : GameTest
{
    protected static PrefabFactory Factory
    {
        get { return SingletonScriptableObject<PrefabFactory>.Instance; }
    }

    /// <summary>
    /// Boots with stage 1-2 open (missions start there) and the message popup prefab in place.
    /// </summary>
    protected static void BootWithMissions()
    {
        Boot();
        StageDataManager.UnlockToStage(1, 2);
        SetMessagePopupPrefab();
    }

    /// <summary>
    /// Quits (the game saves) or is killed (only what was saved stays), and launches again on the same save.
    /// </summary>
    protected new void Relaunch(bool quit = true)
    {
        base.Relaunch(quit);
        SetMessagePopupPrefab();
    }

    protected static void SetFields(object target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
            SetField(target, (string)namesAndValues[i], namesAndValues[i + 1]);
    }

    /// <summary>
    /// A child object holding T (under a prefab, parented before the component is added).
    /// </summary>
    protected static T Add<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    protected static GameObject UIPrefab(string name)
    {
        GameObject prefab = EngineLoop.CreatePrefab(name);
        prefab.AddComponent<RectTransform>();
        return prefab;
    }

    private static ProgressBar AddProgressBar(GameObject parent)
    {
        ProgressBar bar = Add<ProgressBar>(parent, "ProgressBar");
        Image image = Add<Image>(bar.gameObject, "Bar");
        image.sprite = new Sprite();
        SetFields(bar, "_bar", image, "_progress", Add<Text>(bar.gameObject, "Progress"));
        return bar;
    }

    protected static void SetMessagePopupPrefab()
    {
        GameObject prefab = UIPrefab("MessagePopup");
        var parts = new object[] { "_txtTitle", Add<Text>(prefab, "Title"), "_txtMessage", Add<Text>(prefab, "Message"),
            "_btnOk", Add<Button>(prefab, "Ok"), "_txtOk", Add<Text>(prefab, "OkText"), "_btnCancel", Add<Button>(prefab, "Cancel") };
        SetFields(prefab.AddComponent<MessagePopup>(), parts);
        SetField(Factory, "_messagePopup", prefab);
    }

    /// <summary>
    /// The text of the message popup on screen, or null when there is none.
    /// </summary>
    protected static string PopupMessage()
    {
        MessagePopup popup = Object.FindObjectOfType<MessagePopup>();
        return popup == null ? null : popup.transform.Find("Message").GetComponent<Text>().text;
    }

    /// <summary>
    /// Presses OK or cancel on the popup on screen once it has opened, and lets it close.
    /// </summary>
    protected static void AnswerPopup(bool ok)
    {
        EngineLoop.Run(0.3f);
        MessagePopup popup = Object.FindObjectOfType<MessagePopup>();
        popup.transform.Find(ok ? "Ok" : "Cancel").GetComponent<Button>().onClick.Invoke();
        EngineLoop.Run(0.5f);
    }

    protected static void SetMissionPanelPrefabs()
    {
        GameObject mini = UIPrefab("MiniMissionPanel");
        SetFields(mini.AddComponent<MiniMissionPanel>(), "_icon", Add<Image>(mini, "Icon"), "_iconFrame", Add<Image>(mini, "Frame"),
            "_progress", Add<Text>(mini, "Progress"), "_rewardKey", Add<Text>(mini, "Key"));
        GameObject full = UIPrefab("FullMissionPanel");
        SetFields(full.AddComponent<FullMissionPanel>(), "_icon", Add<Image>(full, "Icon"), "_iconFrame", Add<Image>(full, "Frame"),
            "_desc", Add<Text>(full, "Desc"), "_progressBar", AddProgressBar(full), "_rewardCoin", Add<Text>(full, "Coin"),
            "_spawnCoin", Add<RectTransform>(full, "SpawnCoin"), "_rewardKey", Add<Text>(full, "Key"),
            "_spawnKey", Add<RectTransform>(full, "SpawnKey"), "_replaceCoin", Add<Text>(full, "ReplaceCoin"),
            "_replaceByCoin", Add<Button>(full, "ReplaceByCoin"), "_replaceByVideo", Add<Button>(full, "ReplaceByVideo"),
            "_finishGem", Add<Text>(full, "FinishGem"));
        GameObject toast = UIPrefab("MissionNotification");
        SetFields(toast.AddComponent<MissionNotification>(), "_icon", Add<Image>(toast, "Icon"), "_iconFrame", Add<Image>(toast, "Frame"),
            "_progressBar", AddProgressBar(toast));
        SetFields(Factory, "_miniMissionPanel", mini, "_fullMissionPanel", full, "_missionNotification", toast);
    }

    /// <summary>
    /// A shop buy button as the shop's prefab holds it (icon inside a frame, price text), under a parent
    /// where the loading spinner appears; the spinner prefab is set too.
    /// </summary>
    protected static ShopBuyButton CreateBuyButton()
    {
        SetField(Factory, "_shopLoadingObj", EngineLoop.CreatePrefab("Loading"));
        var parent = new GameObject("ShopMiscButton");
        GameObject button = Add<Button>(parent, "ShopBuyButton").gameObject;
        ShopBuyButton buyButton = button.AddComponent<ShopBuyButton>();
        SetFields(buyButton, "_icon", Add<Image>(Add<RectTransform>(button, "IconFrame").gameObject, "Icon"), "_text", Add<Text>(button, "Text"));
        return buyButton;
    }
}
