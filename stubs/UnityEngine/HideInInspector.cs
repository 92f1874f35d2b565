// Stand-in for Unity's engine (UnityEngine.HideInInspector): an inspector attribute, without effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
