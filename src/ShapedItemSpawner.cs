/*
 * Lays out items of one type and level along a Line or Rectangle shape, one item per position the
 * shape yields. By default Start spawns the items and then destroys the spawner. Setting AutoSpawn
 * to false before Start leaves spawning to whoever calls Spawn. With frame changing on, each
 * item's animation frame is set to its position index, so neighbouring items animate out of step.
 */
using UnityEngine;
using Cydavia.Shapes;

public class ShapedItemSpawner : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private ItemTypeLevel _item;
    [SerializeField]
    private ShapeType _shapeType;
    [SerializeField]
    private Line _line;
    [SerializeField]
    private Rectangle _rectangle;
    [SerializeField]
    private bool _changeFrame = true;
    /// <summary>
    /// Not serialized, so it is always true at load, and only code can turn it off.
    /// </summary>
    private bool _autoSpawn = true;
    #endregion

    #region Setter/Getter
    public bool AutoSpawn { set { _autoSpawn = value; } }
    #endregion

    #region System methods

    private void Start()
    {
        if (_autoSpawn)
        {
            Spawn();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Falls back to the spawner's own position for shape types other than Line and Rectangle.
    /// </summary>
    public Vector3 GetCenterPosition()
    {
        Shape shape = GetShape();
        if (shape != null)
            return shape.GetCenterPosition(transform.position);
        return transform.position;
    }

    #endregion

    #region Public methods

    public void Spawn()
    {
        ItemType itemType = _item.Type;
        int level = _item.Level;
        // Frame offsets apply only when the type has animation. The index given to
        // AnimationItem.CurrentFrame counts positions in traversal order.
        bool changeFrame = _changeFrame && itemType.HasAnimation();
        Shape shape = GetShape();

        shape.TraversePositions(transform.position, (position, index) =>
        {
            ItemObject item = ItemManager.CreateStaticItem(position, itemType, level);
            if (changeFrame)
            {
                AnimationItem animItem = item.GetComponentInChildren<AnimationItem>();
                if (animItem != null)
                    animItem.CurrentFrame = index;
            }
        });
    }
    #endregion

    #region Private methods

    private Shape GetShape()
    {
        if (_shapeType == ShapeType.Line)
            return _line;
        if (_shapeType == ShapeType.Rectangle)
            return _rectangle;
        return null;
    }
    #endregion
}
