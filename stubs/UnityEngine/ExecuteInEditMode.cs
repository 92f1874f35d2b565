// Stand-in for Unity's engine (UnityEngine.ExecuteInEditMode): an editor attribute, without effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
