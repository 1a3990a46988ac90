/*
 * Puts the sprite passed to SetSprite onto the attached TiledSprite, and does nothing if it is
 * missing.
 */
using UnityEngine;

[RequireComponent(typeof(TiledSprite))]
public class TiledMapItem : BaseMapItem
{
    protected override void SetSprite(Sprite sprite)
    {
        var ts = GetComponent<TiledSprite>();
        if (ts != null)
            ts.Sprite = sprite;
    }
}
