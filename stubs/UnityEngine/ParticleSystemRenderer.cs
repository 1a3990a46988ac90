// Stand-in for UnityEngine.ParticleSystemRenderer (Unity engine): holds the mask mode of an effect's particles; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
        public SpriteMaskInteraction maskInteraction;
    }
}
