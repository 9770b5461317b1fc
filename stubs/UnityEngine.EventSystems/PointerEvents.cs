// Stand-in for Unity's pointer event interfaces and their event data (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Carries no data here, unlike Unity's, which holds the pointer's position, button and press
    /// state.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
