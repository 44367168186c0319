// Stand-in for the Unity engine (not Unity's code): the UI event system, which keeps the selected object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        GameObject selected;

        /// <summary>The first enabled EventSystem in the loaded scenes.</summary>
        public static EventSystem current
        {
            get
            {
                foreach (EventSystem es in FindObjectsOfType<EventSystem>())
                    if (es.isActiveAndEnabled) return es;
                return null;
            }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
    }
}
