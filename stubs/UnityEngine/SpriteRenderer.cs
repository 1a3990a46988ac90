// Stand-in for UnityEngine.SpriteRenderer (Unity engine): holds the sprite, tint and mask mode.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteMaskInteraction maskInteraction;
    }
}
