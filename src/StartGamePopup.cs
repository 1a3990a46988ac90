using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Before the stage: pick boosters from those owned, then play. Each picked booster is used up
/// and turned on for the run in GameManager. The game waits, paused, while it is open.
/// </summary>
public class StartGamePopup : PopupBehaviour
{
    [SerializeField]
    private Button _btnPlay;
    /// <summary>
    /// Indexed by Booster: Damage, Shield, Mana; so are the counts and check marks.
    /// </summary>
    [SerializeField]
    private Button[] _btnBoosters = new Button[0];
    [SerializeField]
    private Text[] _txtBoosterCounts = new Text[0];
    [SerializeField]
    private GameObject[] _boosterChecks = new GameObject[0];

    private bool[] _selected = new bool[0];

    protected override void Awake()
    {
        base.Awake();

        MainGame.Paused = true;

        _btnPlay.onClick.AddListener(OnClickPlay);
        for (int i = 0; i < _btnBoosters.Length; ++i)
        {
            int index = i;
            _btnBoosters[i].onClick.AddListener(() => OnClickBooster(index));
        }
    }

    /// <summary>
    /// Shows the owned count of each booster, with none picked; boosters not owned cannot be
    /// picked.
    /// </summary>
    public void Prepare()
    {
        _selected = new bool[_btnBoosters.Length];
        for (int i = 0; i < _btnBoosters.Length; ++i)
        {
            int count = GamePrefs.GetTotalBooster((Booster)i);
            _txtBoosterCounts[i].text = count.ToString();
            _btnBoosters[i].interactable = count > 0;
            _boosterChecks[i].SetActive(false);
        }
    }

    private void OnClickBooster(int index)
    {
        _selected[index] = !_selected[index];
        _boosterChecks[index].SetActive(_selected[index]);
    }

    private void OnClickPlay()
    {
        for (int i = 0; i < _selected.Length; ++i)
        {
            if (!_selected[i])
                continue;

            Booster booster = (Booster)i;
            Manager.AddBoosterDirect(-1, booster);
            switch (booster)
            {
                case Booster.Damage: GameManager.EnableBoosterDamage = true; break;
                case Booster.Shield: GameManager.EnableBoosterShield = true; break;
                case Booster.Mana: GameManager.EnableBoosterMana = true; break;
            }
        }

        Close();
    }

    protected override void OnPopupClosed()
    {
        MainGame.Paused = false;

        base.OnPopupClosed();
    }
}
