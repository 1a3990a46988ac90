/*
 * Reassigns sprite sorting orders in bulk by picking one of several inspector-configured groups,
 * each listing sprite renderers and the order each should take.
 */
using System;
using UnityEngine;

public class AnimatorUtils : MonoBehaviour
{
    public RendererOrderGroup[] renderOrderGroups;

    public void SetOrder(int orderGroupIndex)
    {
        // An index past the last group is ignored: with three groups, index 3 returns without
        // changing anything.
        if (orderGroupIndex > renderOrderGroups.Length - 1)
            return;

        var order = renderOrderGroups[orderGroupIndex].renderOrder;
        foreach (RendererOrder r in order)
        {
            r.sprite.sortingOrder = r.order;
        }
    }

    [Serializable]
    public class RendererOrderGroup
    {
        public RendererOrder[] renderOrder;
    }

    [Serializable]
    public class RendererOrder
    {
        public SpriteRenderer sprite;
        public int order;
    }
}
