// Stand-in for Unity's UnityEngine.AnimatorStateInfo, AnimatorControllerParameter(+Type), RuntimeAnimatorController
// and StateMachineBehaviour: the data an Animator reports and the controller asset it runs.
using System;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_ShortNameHash;
        internal int m_FullPathHash;
        internal int m_TagHash;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;
        internal float m_SpeedMultiplier;
        internal bool m_Loop;

        public bool IsName(string name)
        {
            var h = Animator.StringToHash(name);
            return h == m_ShortNameHash || h == m_FullPathHash;
        }

        public bool IsTag(string tag) => Animator.StringToHash(tag) == m_TagHash;

        public int shortNameHash => m_ShortNameHash;
        public int fullPathHash => m_FullPathHash;
        public int nameHash => m_FullPathHash;
        public int tagHash => m_TagHash;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => m_Speed;
        public float speedMultiplier => m_SpeedMultiplier;
        public bool loop => m_Loop;
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string m_Name = "";
        public AnimatorControllerParameterType m_Type;
        public float m_DefaultFloat;
        public int m_DefaultInt;
        public bool m_DefaultBool;

        public string name { get => m_Name; set => m_Name = value; }
        public int nameHash => Animator.StringToHash(m_Name);
        public AnimatorControllerParameterType type { get => m_Type; set => m_Type = value; }
        public float defaultFloat { get => m_DefaultFloat; set => m_DefaultFloat = value; }
        public int defaultInt { get => m_DefaultInt; set => m_DefaultInt = value; }
        public bool defaultBool { get => m_DefaultBool; set => m_DefaultBool = value; }
    }

    // A state of a controller's base layer: its name, tag, clip and the behaviours attached to it.
    [Serializable]
    public class AnimatorStandInState
    {
        public string m_Name = "";
        public string m_Tag = "";
        public AnimationClip m_Motion;
        public StateMachineBehaviour[] m_Behaviours = new StateMachineBehaviour[0];
    }

    // The controller asset. In a data file: {"m_Parameters":[...], "m_States":[...], "m_AnimationClips":[...]};
    // the first state is the default one. A blank placeholder controller declares nothing.
    public class RuntimeAnimatorController : Object
    {
        [SerializeField] internal AnimatorControllerParameter[] m_Parameters = new AnimatorControllerParameter[0];
        [SerializeField] internal AnimatorStandInState[] m_States = new AnimatorStandInState[0];
        [SerializeField] internal AnimationClip[] m_AnimationClips = new AnimationClip[0];

        public RuntimeAnimatorController() { }

        internal AnimatorStandInState FindState(int hash)
        {
            if (m_States == null) return null;
            foreach (var s in m_States)
                if (s != null && Animator.StringToHash(s.m_Name) == hash) return s;
            return null;
        }
    }

    // Scripts attached to controller states; the Animator calls them as its states change.
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// Unlike Unity, this stub declares no OnStateMove or OnStateIK callbacks and no overloads
        /// taking an AnimatorControllerPlayable, so overrides of those have nothing to override
        /// here.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }
}
