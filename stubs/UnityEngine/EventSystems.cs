// Stand-in for the Unity engine (UnityEngine.EventSystems, UnityEngine.UI): the pointer handler interfaces;
// nothing sends pointer events here (NGUI handles touches).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.UI
{
    // The game only names this namespace in a using directive.
    internal static class Placeholder
    {
    }
}
