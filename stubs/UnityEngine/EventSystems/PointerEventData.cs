// Stand-in for the Unity engine (not Unity's code): the data of a pointer event (the game reads none of it).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}
