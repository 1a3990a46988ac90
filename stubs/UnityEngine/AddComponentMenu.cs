// Stand-in for UnityEngine.AddComponentMenu (Unity engine): the place of a script in the Add Component menu (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
