// Stand-in for the Unity engine (not Unity's code): receiver of pointer-down events.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
