// Stand-in for UnityEngine.UI.Graphic (Unity UI): the base of UI visuals; holds tint and material, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static readonly Material DefaultMaterial = new Material();

        public Color color = Color.white;
        [SerializeField] private Material _material;

        /// <summary>The default UI material, shared by all graphics, while none is set.</summary>
        public Material material
        {
            get { return _material != null ? _material : DefaultMaterial; }
            set { _material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }
}
