// Stand-in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, EventSystem, PointerEventData).
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        // Set by the player when a touch begins on an active UI object with a Button or Image (UI.UIRaycast).
        public static bool pointerOverUI { get; set; }
        public int pixelDragThreshold { get; set; } = 10;
        public bool IsPointerOverGameObject() => pointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public class PointerEventData
    {
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public PointerEventData(EventSystem eventSystem) { }
    }
}
