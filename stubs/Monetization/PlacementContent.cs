// Stand-in for UnityEngine.Monetization.PlacementContent (Unity Ads 3): what a placement holds.
namespace UnityEngine.Monetization
{
    public abstract class PlacementContent
    {
    }
}
