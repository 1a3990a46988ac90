/*
 * Holds inspector-assigned unit configs in a SingletonScriptableObject asset and returns them by
 * enemy type, level and difficulty. Birds have one config per level from 1 to 3, and each soldier
 * type has one array per level, indexed by difficulty. Any type or level without a slot returns
 * null, so callers must handle a missing config.
 */
using UnityEngine;

public class ConfigFactory : SingletonScriptableObject<ConfigFactory>
{
	[Header("Bird")]
	[SerializeField]
	private BirdConfig _birdLv1;
	[SerializeField]
	private BirdConfig _birdLv2;
	[SerializeField]
	private BirdConfig _birdLv3;

	[Header("Wolf")]
	[SerializeField]
	private SoldierConfig[] _wolfLv1s = new SoldierConfig[Configs.EnemyMaxDifficult];
	[SerializeField]
	private SoldierConfig[] _wolfLv2s = new SoldierConfig[Configs.EnemyMaxDifficult];
	[SerializeField]
	private SoldierConfig[] _wolfLv3s = new SoldierConfig[Configs.EnemyMaxDifficult];

	[Header("Monkey")]
	[SerializeField]
	private SoldierConfig[] _monkeyLv1s = new SoldierConfig[Configs.EnemyMaxDifficult];
	[SerializeField]
	private SoldierConfig[] _monkeyLv2s = new SoldierConfig[Configs.EnemyMaxDifficult];
	[SerializeField]
	private SoldierConfig[] _monkeyLv3s = new SoldierConfig[Configs.EnemyMaxDifficult];

	[Header("Puss")]
	[SerializeField]
	private SoldierConfig[] _pussLv1s = new SoldierConfig[Configs.EnemyMaxDifficult];
	[SerializeField]
	private SoldierConfig[] _pussLv2s = new SoldierConfig[Configs.EnemyMaxDifficult];

	[Header("Fox")]
	[SerializeField]
	private SoldierConfig[] _foxLv1s = new SoldierConfig[Configs.EnemyMaxDifficult];
	[SerializeField]
	private SoldierConfig[] _foxLv2s = new SoldierConfig[Configs.EnemyMaxDifficult];
	
	[Header("Red Bull")]
	[SerializeField]
	private SoldierConfig[] _redBullLv1s = new SoldierConfig[Configs.EnemyMaxDifficult];
	[SerializeField]
	private SoldierConfig[] _redBullLv2s = new SoldierConfig[Configs.EnemyMaxDifficult];
	
	/// <summary>
	/// The if chains pick the array for enemyType and level. Wolf and Monkey have levels 1 to 3,
	/// while Puss, Fox and RedBull have only 1 and 2. For example, Fox at level 3 finds no array
	/// and returns null.
	/// </summary>
	public SoldierConfig GetSoldierConfig(EnemyType enemyType, int level, 
		DifficultType difficultType = DifficultType.Normal)
	{
		SoldierConfig[] cfgs = null;
		if (enemyType == EnemyType.Wolf)
		{
			if (level == 1) cfgs = _wolfLv1s;
			else if (level == 2) cfgs = _wolfLv2s;
			else if (level == 3) cfgs = _wolfLv3s;
		}
		else if (enemyType == EnemyType.Monkey)
		{
			if (level == 1) cfgs = _monkeyLv1s;
			else if (level == 2) cfgs = _monkeyLv2s;
			else if (level == 3) cfgs = _monkeyLv3s;
		}
		else if (enemyType == EnemyType.Puss)
		{
			if (level == 1) cfgs = _pussLv1s;
			else if (level == 2) cfgs = _pussLv2s;
		}
		else if (enemyType == EnemyType.Fox)
		{
			if (level == 1) cfgs = _foxLv1s;
			else if (level == 2) cfgs = _foxLv2s;
		}
		else if (enemyType == EnemyType.RedBull)
		{
			if (level == 1) cfgs = _redBullLv1s;
			else if (level == 2) cfgs = _redBullLv2s;
		}

		// The integer value of difficultType is used directly as the index, so it must be a valid
		// position in the chosen array.
		return (cfgs != null ? cfgs[(int)difficultType] : null);
	}
	
	/// <summary>
	/// Only levels 1, 2 and 3 map to a config. Any other level, including 0 or a negative one,
	/// returns null.
	/// </summary>
	public BirdConfig GetBirdConfig(int level)
	{
		if (level == 1) return _birdLv1;
		if (level == 2) return _birdLv2;
		if (level == 3) return _birdLv3;
		return null;
	}
}
