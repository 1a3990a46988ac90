// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI): the base of UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
