// Stand-in for Unity's engine (UnityEngine.SerializeField): an inspector attribute: the field is saved (and copied by Instantiate).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
