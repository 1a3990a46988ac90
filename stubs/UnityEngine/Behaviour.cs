// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;

        /// <summary>Turning a MonoBehaviour of an active object on or off sends OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                var mb = this as MonoBehaviour;
                if (mb == null || !gameObject.activeInHierarchy)
                    return;
                if (value)
                    mb.Activate();
                else
                    mb.Deactivate(false);
            }
        }
    }
}
