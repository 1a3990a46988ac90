// Stand-in for UnityEngine.ICanvasRaycastFilter (Unity engine): lets a component veto UI raycasts; the headless EventSystem never raycasts.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
