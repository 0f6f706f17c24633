// Stand-in for Unity's UnityEngine.Animator: keeps its parameters and a current state of the base layer.
// Play/CrossFade enter a state at once; a trigger is taken on the next frame (or the next Update call) and
// enters the state of the trigger's name (if the controller declares that state or declares none). A state
// reports itself finished (normalizedTime 1) from the frame after it was entered. Its length is its clip's
// (the controller's state motion, or a controller clip of the state's name), 0 without one.
// The behaviours attached to a declared state get OnStateEnter/OnStateExit as states change and
// OnStateUpdate on Update calls. Every frame (Host.Updating) each enabled, active animator takes its due triggers.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        enum Kind { Float, Int, Bool, Trigger }

        class Param
        {
            public string name;
            public Kind kind;
            public float f;
            public int i;
            public bool b;
            public int triggerFrame;
        }

        [SerializeField] RuntimeAnimatorController m_Controller;
        readonly Dictionary<int, Param> m_Params = new Dictionary<int, Param>();
        readonly List<int> m_ParamOrder = new List<int>();

        int m_StateHash;
        string m_StateName = "";
        int m_EnterFrame = Time.frameCount;
        int m_UpdatesSinceEnter;
        int m_EnterSerial;
        bool m_DefaultEntered;
        PlayableGraph m_Graph = PlayableGraph.Create();

        static readonly List<Animator> s_Animators = new List<Animator>();

        static Animator()
        {
            UnityEngine.StandIn.Host.Updating += TickAll;
            UnityEngine.StandIn.Host.Resetting += () => s_Animators.Clear();
        }

        public Animator()
        {
            s_Animators.Add(this);
        }

        static void TickAll()
        {
            s_Animators.RemoveAll(a => !a);
            foreach (var a in s_Animators.ToArray())
                if (a.isActiveAndEnabled) a.Advance(false);
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                m_Controller = value;
                Rebind();
            }
        }

        /// <summary>
        /// In this stub this value only shows up as the speed in the state info. It changes neither
        /// when a state counts as finished nor any other timing, unlike Unity, where it scales
        /// playback.
        /// </summary>
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool isInitialized => m_Controller && gameObject != null && gameObject.activeInHierarchy;
        public PlayableGraph playableGraph => m_Graph;

        // ---- hashes -----------------------------------------------------------------------------------

        static uint[] s_Crc;

        // CRC-32 of the UTF-8 name, as an int.
        public static int StringToHash(string name)
        {
            if (s_Crc == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    var c = n;
                    for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_Crc = t;
            }
            var crc = 0xFFFFFFFFu;
            foreach (var by in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
                crc = s_Crc[(crc ^ by) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        // ---- parameters -------------------------------------------------------------------------------

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                if (m_Controller && m_Controller.m_Parameters != null && m_Controller.m_Parameters.Length > 0)
                    return (AnimatorControllerParameter[])m_Controller.m_Parameters.Clone();
                // When the controller has no parameters, this stub lists every parameter set so
                // far. Unity reports only the controller's parameters, which here would be none.
                var list = new List<AnimatorControllerParameter>();
                foreach (var h in m_ParamOrder)
                {
                    var p = m_Params[h];
                    if (p.name == null) continue;
                    list.Add(new AnimatorControllerParameter
                    {
                        name = p.name,
                        type = p.kind == Kind.Float ? AnimatorControllerParameterType.Float
                            : p.kind == Kind.Int ? AnimatorControllerParameterType.Int
                            : p.kind == Kind.Bool ? AnimatorControllerParameterType.Bool
                            : AnimatorControllerParameterType.Trigger
                    });
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// A name or hash that the controller does not declare gets a new parameter of the given
        /// kind here. Unity instead warns that the parameter does not exist, and the call has no
        /// effect.
        /// </summary>
        Param Get(int hash, string name, Kind kind)
        {
            Param p;
            if (!m_Params.TryGetValue(hash, out p))
            {
                p = new Param { name = name, kind = kind, triggerFrame = -1 };
                m_Params[hash] = p;
                m_ParamOrder.Add(hash);
            }
            else if (p.name == null && name != null) p.name = name;
            return p;
        }

        Param Peek(int hash)
        {
            Param p;
            return m_Params.TryGetValue(hash, out p) ? p : null;
        }

        public void SetFloat(string name, float value) { Get(StringToHash(name), name, Kind.Float).f = value; }
        public void SetFloat(int id, float value) { Get(id, null, Kind.Float).f = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value, dampTime, deltaTime, name);
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => SetFloat(id, value, dampTime, deltaTime, null);

        // Moves the value towards the target by deltaTime/dampTime of the way (at once when dampTime is 0).
        void SetFloat(int id, float value, float dampTime, float deltaTime, string name)
        {
            var p = Get(id, name, Kind.Float);
            var step = dampTime > 0f ? Mathf.Clamp01(deltaTime / dampTime) : 1f;
            p.f += (value - p.f) * step;
        }

        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) { var p = Peek(id); return p != null ? p.f : 0f; }

        public void SetInteger(string name, int value) { Get(StringToHash(name), name, Kind.Int).i = value; }
        public void SetInteger(int id, int value) { Get(id, null, Kind.Int).i = value; }
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) { var p = Peek(id); return p != null ? p.i : 0; }

        public void SetBool(string name, bool value) { Get(StringToHash(name), name, Kind.Bool).b = value; }
        public void SetBool(int id, bool value) { Get(id, null, Kind.Bool).b = value; }
        public bool GetBool(string name) => GetBool(StringToHash(name));

        public bool GetBool(int id)
        {
            Advance(false);
            var p = Peek(id);
            if (p == null) return false;
            return p.kind == Kind.Trigger ? p.triggerFrame >= 0 : p.b;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name), name);
        public void SetTrigger(int id) => SetTrigger(id, null);

        void SetTrigger(int id, string name)
        {
            var p = Get(id, name, Kind.Trigger);
            p.kind = Kind.Trigger;
            if (p.triggerFrame < 0) p.triggerFrame = Time.frameCount;
        }

        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));

        public void ResetTrigger(int id)
        {
            var p = Peek(id);
            if (p != null) p.triggerFrame = -1;
        }

        // ---- states -----------------------------------------------------------------------------------

        public void Play(string stateName) => Play(StringToHash(stateName), stateName);
        /// <summary>
        /// This stub ignores the layer and normalizedTime arguments and always enters the state on
        /// the base layer from its start. Unity plays the state on the given layer from
        /// normalizedTime.
        /// </summary>
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), stateName);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), stateName);
        public void Play(int stateNameHash) => Play(stateNameHash, null);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, null);
        public void Play(int stateNameHash, int layer, float normalizedTime) => Play(stateNameHash, null);

        /// <summary>
        /// Any hash is entered here, whether the controller declares it or not. Unity warns that
        /// the state could not be found and keeps the current state.
        /// </summary>
        void Play(int hash, string name)
        {
            EnsureDefault();
            Enter(hash, name);
        }

        /// <summary>
        /// The transition duration and the layer are ignored, and the state is entered at once.
        /// Unity blends into the state over that duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) => Play(stateHashName);

        /// <summary>
        /// This stub has one layer and ignores layerIndex, so every index reports the same state.
        /// Unity reports the state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance(false);
            return StateInfo();
        }

        // Steps the animator by deltaTime: pending triggers are taken and the current state counts as played.
        public void Update(float deltaTime)
        {
            var before = m_EnterSerial;
            Advance(true);
            if (before == m_EnterSerial) m_UpdatesSinceEnter++;
            var st = m_Controller ? m_Controller.FindState(m_StateHash) : null;
            if (st != null && st.m_Behaviours != null)
                foreach (var b in st.m_Behaviours)
                    if (b) b.OnStateUpdate(this, StateInfo(), 0);
        }

        // Back to the controller's defaults: parameters cleared, default state entered.
        public void Rebind()
        {
            m_Params.Clear();
            m_ParamOrder.Clear();
            if (m_Controller && m_Controller.m_Parameters != null)
                foreach (var cp in m_Controller.m_Parameters)
                {
                    if (cp == null) continue;
                    var kind = cp.type == AnimatorControllerParameterType.Float ? Kind.Float
                        : cp.type == AnimatorControllerParameterType.Int ? Kind.Int
                        : cp.type == AnimatorControllerParameterType.Bool ? Kind.Bool : Kind.Trigger;
                    var p = Get(StringToHash(cp.name), cp.name, kind);
                    p.f = cp.defaultFloat;
                    p.i = cp.defaultInt;
                    p.b = cp.defaultBool;
                }
            m_DefaultEntered = false;
            m_StateHash = 0;
            m_StateName = "";
            EnsureDefault();
        }

        void EnsureDefault()
        {
            if (m_DefaultEntered) return;
            m_DefaultEntered = true;
            var states = m_Controller ? m_Controller.m_States : null;
            if (states != null && states.Length > 0 && states[0] != null)
                Enter(StringToHash(states[0].m_Name), states[0].m_Name);
        }

        void Advance(bool now)
        {
            EnsureDefault();
            var frame = Time.frameCount;
            var states = m_Controller ? m_Controller.m_States : null;
            var declared = states != null && states.Length > 0;
            foreach (var h in m_ParamOrder.ToArray())
            {
                var p = m_Params[h];
                if (p.kind != Kind.Trigger || p.triggerFrame < 0) continue;
                if (!now && frame <= p.triggerFrame) continue;
                p.triggerFrame = -1;
                if (!declared || m_Controller.FindState(h) != null)
                    Enter(h, p.name);
            }
        }

        void Enter(int hash, string name)
        {
            var old = m_Controller ? m_Controller.FindState(m_StateHash) : null;
            if (old != null && old.m_Behaviours != null)
            {
                var info = StateInfo();
                foreach (var b in old.m_Behaviours)
                    if (b) b.OnStateExit(this, info, 0);
            }
            m_StateHash = hash;
            m_StateName = name ?? "";
            m_EnterFrame = Time.frameCount;
            m_UpdatesSinceEnter = 0;
            m_EnterSerial++;
            var st = m_Controller ? m_Controller.FindState(hash) : null;
            if (st != null && st.m_Behaviours != null)
            {
                var info = StateInfo();
                foreach (var b in st.m_Behaviours)
                    if (b) b.OnStateEnter(this, info, 0);
            }
        }

        AnimatorStateInfo StateInfo()
        {
            var st = m_Controller ? m_Controller.FindState(m_StateHash) : null;
            AnimationClip clip = st != null ? st.m_Motion : null;
            if (!clip && m_Controller && m_Controller.m_AnimationClips != null)
                foreach (var c in m_Controller.m_AnimationClips)
                    if (c && StringToHash(c.name) == m_StateHash) { clip = c; break; }
            var finished = Time.frameCount > m_EnterFrame || m_UpdatesSinceEnter > 0;
            return new AnimatorStateInfo
            {
                m_ShortNameHash = m_StateHash,
                m_FullPathHash = StringToHash("Base Layer." + m_StateName),
                m_TagHash = StringToHash(st != null ? st.m_Tag : ""),
                m_NormalizedTime = finished ? 1f : 0f,
                m_Length = clip ? clip.length : 0f,
                m_Speed = speed,
                m_SpeedMultiplier = 1f,
                m_Loop = clip && clip.wrapMode == WrapMode.Loop
            };
        }
    }
}
