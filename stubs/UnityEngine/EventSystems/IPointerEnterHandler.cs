// Stand-in for the Unity engine (not Unity's code): receiver of pointer-enter events.
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
