// Stand-in for Firebase.Analytics.Parameter (Firebase): an event parameter; the game names the type but makes none.
namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        private Parameter()
        {
        }
    }
}
