// Stand-in for UnityEngine.KeyCode (Unity engine): the keys the game reads, with Unity's numbers.
namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        J = 106,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323
    }
}
