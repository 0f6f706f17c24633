// Stand-in for Unity's UnityEngine.Input (+ Gyroscope): touches, mouse, keys, virtual axes and buttons, fed by the
// host or a test through Input.StandIn (there is no device). Input given between frames belongs to the next frame,
// input given during a frame to that frame. "Down"/"Up" and Began/Ended hold only in their own frame: afterwards a
// held key or button stays held, a Began or Moved touch becomes Stationary (no delta), an Ended or Canceled touch
// is gone. Axis values hold only in the frame they were given for. With simulateMouseWithTouches (on, as in
// Unity) the first touch also drives the mouse: its position, and button 0 pressed and released.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRateUnbiased => Vector3.zero;
    }

    public static class Input
    {
        sealed class Held
        {
            public bool down;
            public int downFrame = -1;
            public int upFrame = -1;
        }

        sealed class TouchRecord
        {
            public Touch touch;
            public int frame;
        }

        static readonly Dictionary<int, Held> s_Mouse = new Dictionary<int, Held>();
        static readonly Dictionary<KeyCode, Held> s_Keys = new Dictionary<KeyCode, Held>();
        static readonly Dictionary<string, Held> s_Buttons = new Dictionary<string, Held>();
        static readonly Dictionary<string, KeyValuePair<int, float>> s_Axes = new Dictionary<string, KeyValuePair<int, float>>();
        static readonly List<TouchRecord> s_Touches = new List<TouchRecord>();
        static Vector3 s_MousePosition;
        static readonly Gyroscope s_Gyro = new Gyroscope();

        static Input()
        {
            UnityEngine.StandIn.Host.Resetting += StandIn.Reset;
        }

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Gyroscope gyro => s_Gyro;
        public static Vector3 mousePosition => s_MousePosition;

        // The frame that input given now belongs to.
        static int InputFrame => UnityEngine.StandIn.Engine.s_InFrame ? Time.frameCount : Time.frameCount + 1;

        static bool IsDown(Held h) => h != null && h.down && h.downFrame == Time.frameCount;
        static bool IsUp(Held h) => h != null && h.upFrame == Time.frameCount;
        // Held now: pressed in an earlier frame or this one, and not yet released for this frame.
        static bool IsHeld(Held h) => h != null && (h.down ? h.downFrame <= Time.frameCount : h.upFrame > Time.frameCount);

        static Held Get<TKey>(Dictionary<TKey, Held> map, TKey key, bool create)
        {
            Held h;
            if (!map.TryGetValue(key, out h) && create) { h = new Held(); map[key] = h; }
            return h;
        }

        static void Set<TKey>(Dictionary<TKey, Held> map, TKey key, bool down)
        {
            var h = Get(map, key, true);
            if (h.down == down) return;
            h.down = down;
            if (down) h.downFrame = InputFrame; else h.upFrame = InputFrame;
        }

        public static bool GetMouseButton(int button) => IsHeld(Get(s_Mouse, button, false));
        public static bool GetMouseButtonDown(int button) => IsDown(Get(s_Mouse, button, false));
        public static bool GetMouseButtonUp(int button) => IsUp(Get(s_Mouse, button, false));

        public static bool GetKey(KeyCode key) => IsHeld(Get(s_Keys, key, false));
        public static bool GetKeyDown(KeyCode key) => IsDown(Get(s_Keys, key, false));
        public static bool GetKeyUp(KeyCode key) => IsUp(Get(s_Keys, key, false));

        public static bool anyKeyDown
        {
            get
            {
                foreach (var h in s_Keys.Values) if (IsDown(h)) return true;
                foreach (var h in s_Mouse.Values) if (IsDown(h)) return true;
                return false;
            }
        }

        // A virtual button: one given through StandIn.SetButton, or "Fire1" = mouse button 0 or left Ctrl.
        public static bool GetButtonDown(string buttonName)
        {
            if (IsDown(Get(s_Buttons, buttonName, false))) return true;
            return buttonName == "Fire1" && (GetMouseButtonDown(0) || GetKeyDown(KeyCode.LeftControl));
        }

        public static float GetAxis(string axisName)
        {
            KeyValuePair<int, float> v;
            return s_Axes.TryGetValue(axisName, out v) && v.Key == Time.frameCount ? v.Value : 0f;
        }

        // ---- touches ----------------------------------------------------------------------------------

        static void AgeTouches()
        {
            var frame = Time.frameCount;
            for (var i = s_Touches.Count - 1; i >= 0; i--)
            {
                var r = s_Touches[i];
                if (r.frame >= frame) continue;
                if (r.touch.phase == TouchPhase.Ended || r.touch.phase == TouchPhase.Canceled)
                {
                    s_Touches.RemoveAt(i);
                    continue;
                }
                var t = r.touch;
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                r.touch = t;
                r.frame = frame;
            }
        }

        static List<Touch> Current()
        {
            AgeTouches();
            var list = new List<Touch>();
            foreach (var r in s_Touches)
                if (r.frame == Time.frameCount) list.Add(r.touch);
            if (!multiTouchEnabled && list.Count > 1) list.RemoveRange(1, list.Count - 1);
            return list;
        }

        public static int touchCount => Current().Count;
        public static Touch[] touches => Current().ToArray();

        public static Touch GetTouch(int index)
        {
            var list = Current();
            if (index < 0 || index >= list.Count) throw new System.ArgumentException("Index out of bounds.");
            return list[index];
        }

        // ---- feeding (stand-in only) ------------------------------------------------------------------

        // How a host or test gives input. Calls between frames give input for the next frame.
        public static class StandIn
        {
            public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }

            public static void SetMouseButton(int button, bool down) { Set(s_Mouse, button, down); }

            // Moves the mouse and sets button 0.
            public static void SetMouse(Vector3 position, bool buttonDown)
            {
                s_MousePosition = position;
                Set(s_Mouse, 0, buttonDown);
            }

            public static void SetKey(KeyCode key, bool down) { Set(s_Keys, key, down); }

            public static void SetButton(string buttonName, bool down) { Set(s_Buttons, buttonName, down); }

            // The axis value for one frame (e.g. "Mouse ScrollWheel").
            public static void SetAxis(string axisName, float value) { s_Axes[axisName] = new KeyValuePair<int, float>(InputFrame, value); }

            // Replaces the touches of the coming frame with these, as given (phases included).
            public static void SetTouches(params Touch[] touches)
            {
                var frame = InputFrame;
                s_Touches.Clear();
                if (touches != null)
                    foreach (var t in touches) s_Touches.Add(new TouchRecord { touch = t, frame = frame });
            }

            // A finger goes down at position (phase Began).
            public static void TouchDown(int fingerId, Vector2 position)
            {
                Put(fingerId, position, TouchPhase.Began);
            }

            // A finger on the screen moves to position (phase Moved, with its delta).
            public static void TouchMove(int fingerId, Vector2 position)
            {
                Put(fingerId, position, TouchPhase.Moved);
            }

            // A finger lifts at position (phase Ended).
            public static void TouchUp(int fingerId, Vector2 position)
            {
                Put(fingerId, position, TouchPhase.Ended);
            }

            static void Put(int fingerId, Vector2 position, TouchPhase phase)
            {
                AgeTouches();
                var frame = InputFrame;
                TouchRecord rec = null;
                foreach (var r in s_Touches) if (r.touch.fingerId == fingerId) rec = r;
                var previous = rec != null ? rec.touch.position : position;
                if (rec == null)
                {
                    rec = new TouchRecord();
                    s_Touches.Add(rec);
                }
                rec.touch = new Touch
                {
                    fingerId = fingerId,
                    position = position,
                    rawPosition = position,
                    deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - previous,
                    deltaTime = Time.deltaTime > 0f ? Time.deltaTime : 1f / 60f,
                    tapCount = 1,
                    phase = phase
                };
                rec.frame = frame;
                if (simulateMouseWithTouches && s_Touches.IndexOf(rec) == 0)
                {
                    s_MousePosition = position;
                    if (phase == TouchPhase.Began) Set(s_Mouse, 0, true);
                    else if (phase == TouchPhase.Ended) Set(s_Mouse, 0, false);
                }
            }

            // Forgets all input: touches, buttons, keys, axes; the mouse goes back to (0, 0).
            public static void Reset()
            {
                s_Touches.Clear();
                s_Mouse.Clear();
                s_Keys.Clear();
                s_Buttons.Clear();
                s_Axes.Clear();
                s_MousePosition = Vector3.zero;
            }
        }
    }
}
