// Stand-in for UnityEngine.ExecuteInEditMode (Unity engine): runs a script in the editor too (editor only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
