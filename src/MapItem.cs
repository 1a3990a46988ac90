/*
 * Puts the sprite passed to SetSprite onto this object's SpriteRenderer, and does nothing if the
 * renderer is missing.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class MapItem : BaseMapItem
{
    protected override void SetSprite(Sprite sprite)
    {
        var sr = GetComponent<SpriteRenderer>();
        if (sr != null)
            sr.sprite = sprite;
    }
}
