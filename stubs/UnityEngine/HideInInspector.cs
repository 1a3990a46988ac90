// Stand-in for UnityEngine.HideInInspector (Unity engine): hides a serialized field in the inspector (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
