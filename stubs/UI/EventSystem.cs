// Stand-in for Unity's EventSystem: the host says what is under the pointer and sends presses, releases and drops.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }

    public partial class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        static EventSystem()
        {
            Engine.Resetting += () =>
            {
                m_EventSystems.Clear();
                HostPointerOver = null;
            };
        }

        // Host: the UI object under the pointer (null: none); RaycastAll reports it through the raycasters.
        public static GameObject HostPointerOver { get; set; }

        public static EventSystem current
        {
            get
            {
                m_EventSystems.RemoveAll(s => s == null);
                return m_EventSystems.Count > 0 ? m_EventSystems[0] : null;
            }
            set
            {
                m_EventSystems.Remove(value);
                if (value != null)
                {
                    m_EventSystems.Insert(0, value);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Results keep the order the raycasters were enabled in, with no sorting, whereas
            // Unity's RaycastAll sorts them (by sorting layer, sorting order and depth, among
            // others) so that the frontmost object comes first.
            foreach (BaseRaycaster raycaster in BaseRaycaster.ActiveRaycasters())
            {
                raycaster.Raycast(eventData, raycastResults);
            }
        }

        // Host: a finger goes down on target (enter, then press on the first handler up the parents).
        public static bool HostPointerDown(GameObject target)
        {
            if (!IsHittable(target))
            {
                return false;
            }
            PointerEventData data = NewPointerData();
            MovePointer(data, target);
            data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            return data.pointerPress != null;
        }

        // Host: the finger on target lifts (release on the first handler up the parents, then exit).
        public static bool HostPointerUp(GameObject target)
        {
            if (!IsHittable(target))
            {
                return false;
            }
            // Each host call builds fresh pointer data, so nothing from an earlier HostPointerDown
            // carries over and the release goes up from target; Unity keeps one PointerEventData
            // per pointer and sends the release to the object that took the press.
            PointerEventData data = NewPointerData();
            data.pointerEnter = target;
            GameObject handled = ExecuteHierarchy<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            MovePointer(data, null);
            return handled != null;
        }

        // Host: a finger drags from's image onto to and lifts there, in Unity's touch order.
        public static bool HostDrop(GameObject from, GameObject to)
        {
            if (!IsHittable(from) || !IsHittable(to))
            {
                return false;
            }
            PointerEventData data = NewPointerData();
            MovePointer(data, from);
            data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(from, data, (h, d) => h.OnPointerDown(d));
            // pointerDrag is set without looking for a drag handler, and no drag events are sent,
            // so the drop always goes out; Unity sets pointerDrag only to an IDragHandler found
            // from the pressed object and sends OnDrop only once a drag has begun.
            data.pointerDrag = from;
            MovePointer(data, to);
            ExecuteHierarchy<IPointerUpHandler>(from, data, (h, d) => h.OnPointerUp(d));
            GameObject dropped = ExecuteHierarchy<IDropHandler>(to, data, (h, d) => h.OnDrop(d));
            data.pointerDrag = null;
            MovePointer(data, null);
            return dropped != null;
        }

        private static PointerEventData NewPointerData()
        {
            PointerEventData data = new PointerEventData(current);
            data.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            return data;
        }

        // A pointer can reach an active object that no CanvasGroup above hides from raycasts.
        internal static bool IsHittable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            // Every enabled CanvasGroup up to the root counts here, while Unity stops climbing at
            // a group whose ignoreParentGroups is set.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // Exit for the old object and its parents, enter for the new one and its parents, up to the
        // parent they share.
        private static void MovePointer(PointerEventData data, GameObject target)
        {
            GameObject old = data.pointerEnter;
            if (old == target)
            {
                return;
            }
            Transform common = null;
            if (old != null && target != null)
            {
                for (Transform t = target.transform; t != null && common == null; t = t.parent)
                {
                    for (Transform o = old.transform; o != null; o = o.parent)
                    {
                        if (o == t)
                        {
                            common = t;
                            break;
                        }
                    }
                }
            }
            if (old != null)
            {
                for (Transform t = old.transform; t != null && t != common; t = t.parent)
                {
                    Execute<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit(d));
                }
            }
            data.pointerEnter = target;
            if (target != null)
            {
                for (Transform t = target.transform; t != null && t != common; t = t.parent)
                {
                    Execute<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter(d));
                }
            }
        }

        private static GameObject ExecuteHierarchy<T>(GameObject root, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            for (Transform t = root.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, data, call))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // Runs call on every active handler component of target; an exception is logged, as Unity does.
        private static bool Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            List<T> handlers = new List<T>();
            foreach (Component c in target.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                if (c is T && (b == null || b.isActiveAndEnabled))
                {
                    handlers.Add(c as T);
                }
            }
            foreach (T handler in handlers)
            {
                try
                {
                    call(handler, data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }

    public partial class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }

    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public partial struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
    }

    public abstract partial class BaseRaycaster : UIBehaviour
    {
        private static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        static BaseRaycaster()
        {
            Engine.Resetting += () => s_Raycasters.Clear();
        }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        internal static List<BaseRaycaster> ActiveRaycasters()
        {
            s_Raycasters.RemoveAll(r => r == null);
            return new List<BaseRaycaster>(s_Raycasters);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            s_Raycasters.Remove(this);
            base.OnDisable();
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}
