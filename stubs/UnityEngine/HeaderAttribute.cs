// Stand-in for Unity's engine (UnityEngine.HeaderAttribute): an inspector attribute, without effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }
}
