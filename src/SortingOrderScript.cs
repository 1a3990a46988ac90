/// <summary>
/// Assigns one sorting order to every renderer in the public array, in index order.
/// </summary>
public class SortingOrderScript : UnityEngine.MonoBehaviour
{
    public UnityEngine.SpriteRenderer[] _renderers;

    public void SetSortingOrder(int sortingOrder)
    {
        for(int i = 0; i < _renderers.Length; ++ i)
        {
            _renderers[i].sortingOrder = sortingOrder;
        }
    }
}
