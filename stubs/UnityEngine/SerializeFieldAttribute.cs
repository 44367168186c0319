// Stand-in for the Unity engine (not Unity's code): inspector attribute [SerializeField] (serialize a non-public field).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldAttribute : Attribute
    {
    }
}
