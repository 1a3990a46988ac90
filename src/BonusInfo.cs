/*
 * Keeps a base value with a flat bonus and a percentage bonus, and recalculates the cached
 * combined result whenever any of them changes through a setter or AddBonus.
 */
using UnityEngine;

// Data { Base + Bonus + BonusPercent }
public class BonusInfo
{
    private int _base;
    private int _final;
    private int _bonus;
    private int _bonusPercent;

    public BonusInfo(int baseNumber, int bonus = 0, int bonusPercent = 0)
    {
        _base = baseNumber;
        _bonus = bonus;
        _bonusPercent = bonusPercent;
        UpdateFinalBonus();
    }
    
    public int Bonus
    {
        get { return _bonus; }
        set { _bonus = value; UpdateFinalBonus(); }
    }

    public int BonusPercent
    {
        get { return _bonusPercent; }
        set { _bonusPercent = value; UpdateFinalBonus(); }
    }

    public int Base
    {
        get { return _base; }
        set { _base = value; UpdateFinalBonus(); }
    }

    public int Delta
    {
        get { return _final - _base; }
    }

    /// <summary>
    /// Base 100, bonus 10 and 15 percent give 100 + 10 + 15 = 125, and Delta is then 25.
    /// </summary>
    public int FinalBonus
    {
        get { return _final; }
    }

    public void AddBonus(int bonus, int bonusPercent)
    {
        _bonus += bonus;
        _bonusPercent += bonusPercent;
        UpdateFinalBonus();
    }

    public void AddBonus(BonusData bonus)
    {
        _bonus += bonus.Bonus;
        _bonusPercent += bonus.BonusPercent;
        UpdateFinalBonus();
    }

    public void ClearBonus()
    {
        _bonus = 0;
        _bonusPercent = 0;
        // Sets the final value to the base directly, which is the same result UpdateFinalBonus
        // gives when both bonuses are zero.
        _final = _base;
    }

    /// <summary>
    /// Applies this object's bonuses to another base without changing the cached total; with bonus
    /// 10 and 15 percent, 40 gives 40 + 10 + 6 = 56.
    /// </summary>
    public int GetFinal(int baseValue)
    {
        int final = baseValue + _bonus;
        final += Mathf.RoundToInt(baseValue * _bonusPercent * 0.01f);

        return final;
    }

    private void UpdateFinalBonus()
    {
        _final = _base + _bonus;
        _final += Mathf.RoundToInt(_base * _bonusPercent * 0.01f);
    }
}
