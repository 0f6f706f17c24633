/*
 * Plays animation clips on this object's Animator through PlayableGraphs driven by unscaled time,
 * for transition types whose flags match. The longest clip length decides when OnComplete runs,
 * which applies the stored state, disables the Animator and destroys the graphs. Extra clips in
 * multipleClipData each own a graph, and animation events are routed by name to UnityEvents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
using UnityEngine.Events;

using Object = UnityEngine.Object;

public class BuildingSkinPlayableComponent : BuildingSkinComponent
{
    const float DEFAULT_SPEED = 1;

    [Serializable]
    public struct m_AnimationEvent
    {
        public string name;
        public UnityEvent m_event;
    }

    [Serializable]
    public class MultipleClipData
    {
        public AssetBundleAnimationClip clipData;
        PlayableGraph m_Playable;

        [EnumFlags]
        public BuildingTransitionAnimationType transitionType = BuildingTransitionAnimationType.None;

        public void Play(Animator animator, BuildingTransitionType type, out float duration)
        {
            duration = 0;

            var clip = clipData.GetSource();

            if (clip == null)
            {
                Debug.LogWarningFormat("Source is null", animator.gameObject.name);
                return;
            }

            if (m_Playable.IsValid())
            {
                m_Playable.Destroy();
            }
            // Each play builds a fresh graph, and the previous one is destroyed first so graphs do
            // not pile up on the Animator.
            m_Playable = PlayableGraph.Create();
            m_Playable.SetTimeUpdateMode(DirectorUpdateMode.UnscaledGameTime);

            var anims = AnimationPlayableOutput.Create(m_Playable, "Animation", animator);
            var playClip = AnimationClipPlayable.Create(m_Playable, clip);
            // Graph time is unscaled, so the clip speed carries the time scale read at this
            // moment. Later changes to Time.timeScale are not followed.
            playClip.SetSpeed(DEFAULT_SPEED * Time.timeScale);
            anims.SetSourcePlayable(playClip);

            m_Playable.Play();
            duration = clip.averageDuration;
        }

        public bool ShouldPlay(BuildingTransitionType type)
        {
            return HasFlag(transitionType, type);
        }

        public void OnComplete()
        {
            if (m_Playable.IsValid())
            {
                m_Playable.Destroy();
            }
        }
    }

    public bool onlyActivate;
    public bool forceDisable;
    public bool doNotPlayAnimWhenDisable;
    public AssetBundleAnimationClip clipData;
    /// <summary>
    /// State applied by OnComplete. Once it is false and doNotPlayAnimWhenDisable is set, SetSkin
    /// returns early, so only ForceSetSkin sets it back to true.
    /// </summary>
    bool m_Value = false;
    Animator m_Animator;
    PlayableGraph m_Playable;
    public List<MultipleClipData> multipleClipData;

    [Tooltip("Use Function - \"Event\"")]
    public List<m_AnimationEvent> events;

    public override void ForceSetSkin(bool value)
    {
        m_Value = value;
        base.ForceSetSkin(value);
    }

    public override void SetSkin(bool value, BuildingTransitionType type)
    {
        // Hiding with both options set skips animation and deactivates at once. With only
        // onlyActivate set, hide requests are ignored.
        if (onlyActivate && forceDisable && !value)
        {
            m_Value = false;
            gameObject.SetActive(false);
            return;
        }
        
        if (onlyActivate && !value)
            return;

        if (!m_Value && doNotPlayAnimWhenDisable)
            return;

        m_Value = value;
        gameObject.SetActive(true);

        var duration = 0f;

        if (HasFlag(transitionType, type))
        {
            UpdateAnimator();
            var clip = clipData.GetSource();
            // A missing clip returns before OnComplete, leaving the object active.
            if (clip == null)
            {
                Debug.LogWarningFormat("Source null, {0}", gameObject.name);
                return;
            }

            if (m_Playable.IsValid())
            {
                m_Playable.Destroy();
            }
            m_Playable = PlayableGraph.Create();
            m_Playable.SetTimeUpdateMode(DirectorUpdateMode.UnscaledGameTime);

            var anims = AnimationPlayableOutput.Create(m_Playable, "Animation", m_Animator);
            var playClip = AnimationClipPlayable.Create(m_Playable, clip);
            anims.SetSourcePlayable(playClip);

            m_Playable.Play();

            duration = clip.averageDuration;
        }
        for (int i = 0; i < multipleClipData.Count; i++)
        {
            if (multipleClipData[i].ShouldPlay(type))
            {
                UpdateAnimator();
                // Stops the Animator's own graph before the extra clip's graph takes over.
                var graph = m_Animator.playableGraph;
                graph.Stop();
                multipleClipData[i].Play(m_Animator, type, out var d);
                // Keeps the longest length: a main clip of 1.5 s and an extra one of 2 s hand 2 s
                // to InvokeHelper.
                duration = (d > duration) ? d : duration;
            }
        }

        if (duration > 0)
        {
            InvokeHelper.Invoke(OnComplete, duration, false);
        }
        else
        {
            // No matching clip or zero length, so finish at once.
            OnComplete();
        }
    }

    public void UpdateAnimator()
    {
        // OnComplete disables the cached Animator, so a later play only re-enables it. Otherwise
        // one is found or added.
        if (m_Animator != null)
        {
            m_Animator.enabled = true;
            return;
        }
        m_Animator = gameObject.GetComponent<Animator>();
        if (m_Animator == null)
        {
            m_Animator = gameObject.AddComponent<Animator>();
        }
    }
    
    public override void OnComplete()
    {
        base.OnComplete();

        if (gameObject == null)
            return;

        gameObject.SetActive(m_Value);

        if (m_Animator != null)
        {
            m_Animator.enabled = false;
            // Extra clip graphs are only destroyed when an Animator is set up, which every extra
            // play does first.
            for (int i = 0; i < multipleClipData.Count; i++)
            {
                multipleClipData[i].OnComplete();
            }
        }

        if (m_Playable.IsValid())
        {
            m_Playable.Destroy();
        }
    }

    public virtual void Event(UnityEngine.AnimationEvent eventName)
    {
        // Called as an animation event. The event's string parameter picks the first entry with
        // that name, and unknown names are ignored.
        int i = events.FindIndex(e => e.name == eventName.stringParameter);
        if (i != -1)
        {
            events[i].m_event.Invoke();
        }
    }
}
