// Stand-in for the Unity engine (not Unity's code): receiver of pointer-up events.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
