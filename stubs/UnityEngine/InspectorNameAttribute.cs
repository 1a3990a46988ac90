// Stand-in for UnityEngine.InspectorNameAttribute (Unity engine): the name the inspector shows for an enum value or field (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InspectorNameAttribute : Attribute
    {
        public readonly string displayName;

        public InspectorNameAttribute(string displayName)
        {
            this.displayName = displayName;
        }
    }
}
