// Stand-in for the Unity engine (not Unity's code): the placement of a UI element.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = value; } }
        public Vector2 sizeDelta;
    }
}
