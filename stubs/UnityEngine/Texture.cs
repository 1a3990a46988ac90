// Stand-in for UnityEngine.Texture (Unity engine): the base of textures, with their size.
namespace UnityEngine
{
    public abstract class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
}
