// Stand-in for Unity's engine (UnityEngine.DisallowMultipleComponent): an editor attribute, without effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
