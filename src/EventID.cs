/// <summary>
/// Payload types in the comments must match what senders pass and listeners cast.
/// </summary>
public enum EventID
{
    //game
    GemChanged,         //value: changedValue (type : int)
    CoinChanged,        //value: changedValue (type : int)
    ExpChanged,         //value: level, changedValue (type : KeyValuePair<int,int>)
    StarBoughtChanged,  //value: changedValue (type : int)
    AddCoinPos,         //value : CollectableItem (type : CollectionTarget)
    AddCoinDirect,      //value : coin (type : int)
    AddGemPos,          //value : CollectableItem (type : CollectionTarget)
    AddGemDirect,       //value : coin (type : int)
    AddBoosterPos,      //value : CollectableItem (type : CollectionTarget)
    AddBoosterDirect,   //value : coin (type : int)

    //IAP
    IAPStart,
    IAPFinish,

    //player
    PlayerHpChanged,        //value: Pair<hp, prevHp>
    PlayerManaChanged,      //value: Pair<mana, prevMana>
    PlayerExtraManaChanged, //value: Pair<extraMana, prevExtraMana>
    PlayerShieldChanged,    //value: Pair<shield, prevShield>

    PlayerAmmoChanged,     //value: Pair<ammo, prevAmmo>

    PlayerShootable, //value: shooting (type=bool)

    PlayerLanding, //no value
    PlayerStandUp, //no value
    PlayerJump, //value: bool(false=firstJump, true=secondJump)
    PlayerDied, //value: int(Number of remaining revives)
    PlayerRevived, // no value
    PlayerLevelChanged,         //value: Pair<level, prevLevel>
    PlayerTotalHpChanged,       //value: Pair<totalHp, prevTotalHp>
    PlayerTotalManaChanged,     //value: Pair<totalMana, prevTotalMana>
    PlayerDamageChanged,        //value: Pair<damage, prevDamage>

    //enemy
    EnemySpawned, //value: Pair<id, EnemyCharacterController>
    EnemyDied, //value: Pair<id, EnemyCharacterController>

    //object
    ItemCollected,

    StarCollected,  //value: Pair<int,Vector2>

    MissionProgressChanged, //value: MissionType

    MissionChestKeyChanged, //value: count (type=int)

    ControlButtonPressed,   //value: controlButtonType
    ControlButtonReleased,  //value: controlButtonType

    CheckpointTriggered,    //value: indexPlace (type=int)

    WaveStarted,    //value: indexWave (type=int)
    WaveFinished,   //value: indexWave (type=int)

    AreaStarted,    //value: indexArea (type=int)
    AreaFinished,   //value: indexArea (type=int)

    StageFinished,

    CutScene,   //value : bool

    PauseGame,

    WinGame,

    LoseGame,

    ShopNotificationUpdated, //value : shopNotification(type : ShopNotification)

    IAPInitialized, //value : isSuccess (type : bool)

    IAPPurchased, //value : playProduct (type : PlayProduct)

    IAPPurchaseFailed //value : playProduct (type : PlayProduct)
}
