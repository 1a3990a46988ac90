// Stand-in for UnityEngine.SelectionBaseAttribute (Unity engine): makes an object the one picked in the scene view (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBaseAttribute : Attribute
    {
    }
}
