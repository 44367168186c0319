// Stand-in for the Unity engine (not Unity's code): inspector attribute [HideInInspector].
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute
    {
    }
}
