// Stand-in for Unity's UnityEngine.EventSystems.BaseInputModule and StandaloneInputModule: each frame the current
// EventSystem asks its module to turn the stand-in Input's touches (or else the left mouse button) into pointer events
// on what the raycasters hit.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected readonly List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        public abstract void Process();

        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (var c in candidates)
                if (c.gameObject != null) return c;
            return new RaycastResult();
        }
    }

    public class StandaloneInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        private readonly Dictionary<int, PointerEventData> m_Pointers = new Dictionary<int, PointerEventData>();
        private readonly HashSet<int> m_Pressed = new HashSet<int>();

        private PointerEventData GetPointer(int id)
        {
            PointerEventData ped;
            if (!m_Pointers.TryGetValue(id, out ped))
            {
                ped = new PointerEventData(eventSystem) { pointerId = id };
                m_Pointers[id] = ped;
            }
            return ped;
        }

        private RaycastResult RaycastAt(PointerEventData ped, Vector2 position)
        {
            var saved = ped.position;
            ped.position = position;
            var es = eventSystem;
            if (es != null) es.RaycastAll(ped, m_RaycastResultCache); else m_RaycastResultCache.Clear();
            ped.position = saved;
            var hit = FindFirstRaycast(m_RaycastResultCache);
            m_RaycastResultCache.Clear();
            return hit;
        }

        public override void Process()
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    var ped = GetPointer(touch.fingerId);
                    var hit = RaycastAt(ped, touch.position);
                    bool released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                    if (touch.phase == TouchPhase.Began)
                    {
                        ped.position = touch.position;
                        ped.button = PointerEventData.InputButton.Left;
                        PointerDispatch.Press(ped, hit);
                        m_Pressed.Add(touch.fingerId);
                    }
                    else if (m_Pressed.Contains(touch.fingerId))
                    {
                        PointerDispatch.Move(ped, touch.position, hit, true);
                    }
                    if (released && m_Pressed.Remove(touch.fingerId))
                    {
                        PointerDispatch.Release(ped, hit, true);
                        m_Pointers.Remove(touch.fingerId);
                    }
                }
                return;
            }

            // Only the left button is read here, whether or not a mouse is present. Unity's
            // StandaloneInputModule also handles the right and middle buttons and the scroll
            // wheel, and sends move, submit and cancel events to the selected object.
            var mouse = GetPointer(kMouseLeftId);
            Vector2 position = Input.mousePosition;
            var mouseHit = RaycastAt(mouse, position);
            if (Input.GetMouseButtonDown(0))
            {
                mouse.position = position;
                mouse.button = PointerEventData.InputButton.Left;
                PointerDispatch.Press(mouse, mouseHit);
                m_Pressed.Add(kMouseLeftId);
            }
            else
            {
                PointerDispatch.Move(mouse, position, mouseHit, m_Pressed.Contains(kMouseLeftId));
            }
            if (Input.GetMouseButtonUp(0) && m_Pressed.Remove(kMouseLeftId))
                PointerDispatch.Release(mouse, mouseHit, false);
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData ped;
            return m_Pointers.TryGetValue(pointerId, out ped) && ped.pointerEnter != null;
        }
    }
}
