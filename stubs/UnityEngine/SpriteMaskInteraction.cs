// Stand-in for UnityEngine.SpriteMaskInteraction (Unity engine): how a sprite reacts to sprite masks.
namespace UnityEngine
{
    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask,
        VisibleOutsideMask
    }
}
