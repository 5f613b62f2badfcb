// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): the current event system runs its input module
// each frame while the application has focus, and finds the colliders under a pointer as the camera sees them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }

        public virtual void Reset() { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public bool dragging { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler => (handler, data) => handler.OnPointerClick((PointerEventData)data);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var handler in handlers) functor(handler, eventData);
            return handlers.Length > 0;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Length > 0;

        private static T[] Handlers<T>(GameObject go) =>
            go == null ? new T[0] : go.GetComponents<Component>().Where(c => !(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled).OfType<T>().ToArray();
    }

    public class EventSystem : UIBehaviour
    {
        private bool hasFocus = true;

        public static EventSystem current { get; set; }

        /// <summary>
        /// The empty body keeps no selection and sends no select or deselect events, unlike Unity's
        /// EventSystem, which does both.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { }

        /// <summary>
        /// Only physics hits from one camera are gathered here, in the order Physics.RaycastAll
        /// gives them; Unity asks every active raycaster, UI included, and sorts the results.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var camera = Camera.main ?? Camera.allCameras.FirstOrDefault();
            if (camera == null) return;
            foreach (var hit in Physics.RaycastAll(camera.ScreenPointToRay(eventData.position)))
            {
                raycastResults.Add(new RaycastResult { gameObject = hit.collider.gameObject, distance = hit.distance });
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this) current = null;
            base.OnDisable();
        }

        protected virtual void OnApplicationFocus(bool hasFocus) => this.hasFocus = hasFocus;

        protected virtual void Update()
        {
            if (current != this || !hasFocus) return;
            var module = GetComponent<BaseInputModule>();
            if (module != null && module.isActiveAndEnabled) module.Process();
        }
    }

    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();

        /// <summary>Sends pointer enter and exit events; no handler of them is used, so there is nothing to send.</summary>
        protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget) { }
    }
}
