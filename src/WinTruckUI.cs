using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end of a won stage: the hero's level and stars before the win, his HP and mana with the
/// coins they earned, the level-up bonus and the run's total. Once open, the coins paid at the win
/// fly to the coin bar. Continue, or the back key, goes back to the map.
/// </summary>
public class WinTruckUI : PopupBehaviour
{
    [SerializeField]
    private Text _txtLevel;
    [SerializeField]
    private Text _txtStar;
    [SerializeField]
    private Text _txtHp;
    [SerializeField]
    private Text _txtHpBonus;
    [SerializeField]
    private Text _txtMana;
    [SerializeField]
    private Text _txtManaBonus;
    [SerializeField]
    private GameObject _levelUpBonus;
    [SerializeField]
    private Text _txtLevelUpBonus;
    [SerializeField]
    private Text _txtTotalBonus;
    /// <summary>
    /// Shown when the double coin purchase doubled the bonus.
    /// </summary>
    [SerializeField]
    private GameObject _doubleCoin;
    [SerializeField]
    private Text _txtCoin;
    [SerializeField]
    private Button _btnContinue;

    protected override void Awake()
    {
        base.Awake();

        MainGame game = MainGame.Instance;
        _txtLevel.text = game.LastPCLevel.ToString();
        _txtStar.text = string.Format("{0}/{1}", game.LastPCStar, game.LastPCNextLevelStar);
        _txtHp.text = game.LastPCHP.ToString();
        _txtHpBonus.text = "+" + MainGame.PlayerHPBonusCoin;
        _txtMana.text = game.LastPCMana.ToString();
        _txtManaBonus.text = "+" + MainGame.PlayerManaBonusCoin;
        _levelUpBonus.SetActive(game.LastPCLevel < GamePrefs.PlayerLevel);
        _txtLevelUpBonus.text = "+" + MainGame.PlayerLevelUpBonusCoin;
        _txtTotalBonus.text = MainGame.PlayerTotalBonusCoin.ToString();
        _doubleCoin.SetActive(GamePrefs.DoubleCoin);
        _txtCoin.text = game.LastPCMoney.ToString();

        _btnContinue.onClick.AddListener(OnClickContinue);
    }

    public override void Close()
    {
        OnClickContinue();
    }

    /// <summary>
    /// LastPCMoney is the coins before the bonus, kept in step with the coins collected since, so
    /// the rest of the saved coins is what the win paid.
    /// </summary>
    protected override void OnPopupShow()
    {
        _txtCoin.text = GamePrefs.Coin.ToString();
        Messenger.Broadcast<int, Vector3>(EventID.AddCoinPos, GamePrefs.Coin - MainGame.Instance.LastPCMoney, _txtTotalBonus.transform.position);
    }

    private void OnClickContinue()
    {
        TransitionManager.LoadStageSelection();
    }
}
