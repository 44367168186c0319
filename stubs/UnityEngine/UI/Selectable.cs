// Stand-in for the Unity engine (not Unity's code): a UI element that can be interactable and selected.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>Makes this the EventSystem's selected object.</summary>
        public void Select()
        {
            EventSystem es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(gameObject);
        }
    }
}
