// Stand-in for Unity's engine (UnityEngine.PropertyAttribute): base of the inspector attributes on fields.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
