// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a loaded scene, known by name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name { get { return _name; } }

        /// <summary>False for the Scene of a prefab (default(Scene)).</summary>
        public bool IsValid()
        {
            return _name != null;
        }
    }
}
