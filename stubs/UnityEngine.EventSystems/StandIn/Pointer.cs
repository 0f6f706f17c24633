// Stand-in-only helper (not part of Unity): lets the host and tests press, click and drag an object as a player would.
// The events go through ExecuteEvents in the order Unity's input module sends them (enter, down, potential drag,
// begin drag / drag, up, click or drop, end drag, exit), so Button.onClick, Toggle, ScrollRect and the game's own
// pointer handlers run as they would on a device.
using System.Collections.Generic;

namespace UnityEngine.EventSystems.StandIn
{
    public static class Pointer
    {
        private static PointerEventData s_Current;
        private static GameObject s_Target;

        // Presses and releases the pointer on target in one go. Returns true when a click handler ran.
        public static bool Click(GameObject target)
        {
            return Click(target, ScreenPositionOf(target));
        }

        public static bool Click(GameObject target, Vector2 screenPosition)
        {
            Down(target, screenPosition);
            return Up();
        }

        // Clicks whatever the enabled raycasters find first under the screen point. Returns true when a click handler ran.
        public static bool ClickAt(Vector2 screenPosition)
        {
            var target = ObjectAt(screenPosition);
            if (target == null) return false;
            return Click(target, screenPosition);
        }

        // Presses on target at from, moves in even steps to to, and releases there.
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int steps = 5)
        {
            Down(target, from);
            if (steps < 1) steps = 1;
            for (int i = 1; i <= steps; i++)
                Move(Vector2.Lerp(from, to, (float)i / steps));
            Up();
        }

        // Step by step, so frames can run between the parts of a press or drag.
        public static PointerEventData Down(GameObject target, Vector2 screenPosition)
        {
            if (s_Current != null) Up();
            s_Target = target;
            s_Current = new PointerEventData(EventSystem.current)
            {
                pointerId = -1,
                position = screenPosition,
                button = PointerEventData.InputButton.Left,
            };
            PointerDispatch.Press(s_Current, HitOn(target, screenPosition));
            return s_Current;
        }

        public static void Move(Vector2 screenPosition)
        {
            if (s_Current == null) return;
            PointerDispatch.Move(s_Current, screenPosition, HitOn(s_Target, screenPosition), true);
        }

        public static bool Up()
        {
            if (s_Current == null) return false;
            var ped = s_Current;
            s_Current = null;
            bool clicked = PointerDispatch.Release(ped, HitOn(s_Target, ped.position), true);
            s_Target = null;
            return clicked;
        }

        // The first object the enabled raycasters find under the screen point, or null.
        public static GameObject ObjectAt(Vector2 screenPosition)
        {
            var ped = new PointerEventData(EventSystem.current) { position = screenPosition };
            var results = new List<RaycastResult>();
            if (EventSystem.current != null)
            {
                EventSystem.current.RaycastAll(ped, results);
            }
            else
            {
                foreach (var module in new List<BaseRaycaster>(BaseRaycaster.s_Raycasters))
                    if (module != null && module.IsActive()) module.Raycast(ped, results);
            }
            foreach (var r in results)
                if (r.gameObject != null) return r.gameObject;
            return null;
        }

        // Where target is on screen: the centre of its rect under its canvas, or its position through Camera.main.
        public static Vector2 ScreenPositionOf(GameObject target)
        {
            if (target == null) return Vector2.zero;
            var rt = target.transform as RectTransform;
            if (rt != null)
            {
                var canvas = target.GetComponentInParent<Canvas>();
                Camera cam = null;
                if (canvas != null && canvas.rootCanvas.renderMode != RenderMode.ScreenSpaceOverlay)
                    cam = canvas.rootCanvas.worldCamera;
                return RectTransformUtility.WorldToScreenPoint(cam, rt.TransformPoint(rt.rect.center));
            }
            var main = Camera.main;
            if (main != null) return main.WorldToScreenPoint(target.transform.position);
            return Vector2.zero;
        }

        private static RaycastResult HitOn(GameObject target, Vector2 screenPosition)
        {
            BaseRaycaster module = target == null ? null : target.GetComponentInParent<BaseRaycaster>();
            if (module == null && Camera.main != null) module = Camera.main.GetComponent<BaseRaycaster>();
            return new RaycastResult
            {
                gameObject = target,
                module = module,
                screenPosition = screenPosition,
                worldPosition = target == null ? Vector3.zero : target.transform.position,
            };
        }
    }
}
