// Stand-in for Unity's engine (UnityEngine.AddComponentMenu): an editor attribute, without effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
