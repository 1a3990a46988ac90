/*
 * Collectible star tracked through a static flag set shared by every star, and InitStarFlag sets
 * the starting flags. On Start, a star whose flag is already collected replaces itself with a
 * top-level coin. Touching the player collects it: an effect plays, the star is hidden, a popup is
 * shown, the flag is added and StarCollected is broadcast.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    #region Variable
    public static StarFlag CollectedStarFlag = 0;
    public static StarFlag BeginStarFlag;
    [SerializeField]
    private StarFlag _flag = StarFlag.Star1;
    #endregion

    #region Getter/Setter
    public StarFlag Flag { get { return _flag; } }
    #endregion

    #region Public methods
    public static void InitStarFlag(StarFlag beginStar, StarFlag collectedStar)
    {
        BeginStarFlag = beginStar;
        CollectedStarFlag = collectedStar;
    }
    #endregion

    public void Collect()
    {
        SingletonScriptableObject<EffectFactory>.Instance.FXStarCollect.Create(null, transform.position);
        gameObject.SetActive(false);
        // The popup receives the flags from before this star, because the bit is added only on the
        // next line.
        StarCollectPopup.CreateStarCollectPopup(CollectedStarFlag, _flag);
        CollectedStarFlag |= _flag;
        Messenger.Broadcast(EventID.StarCollected, gameObject);
    }

    #region Unity methods
    private void Start()
    {
        if ((_flag & CollectedStarFlag) != 0)
        {
            GameObject go = ItemManager.CreateItem(ItemType.Coin, Configs.CoinMaxLevel);
            go.GetComponent<ItemObject>().PutItemInScene(transform.position);
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
            Collect();
    }


    /// <summary>
    /// Renames scene instances after their flag in the editor, and leaves prefab assets as they
    /// are.
    /// </summary>
    private void OnValidate()
    {
        if (gameObject.IsPrefab())
            return;
        name = _flag.ToString();
    }
    #endregion
}
