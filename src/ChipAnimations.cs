/*
 * A ScriptableObject asset that stores a chip's animation clips and plays them by name on an
 * Animation component. Eleven fixed clip slots each have a Play method. The Animations array adds
 * clips reachable by a string key. Awake copies that array into a lookup table that PlayAnimation
 * reads. Every Play method can either start the clip at once or queue it, and reports whether it
 * issued a request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChipAnimations : ScriptableObject
{

    /// <summary>
    /// Pairs a string key with a clip so that PlayAnimation can play it by key; entries with an
    /// empty key or no clip are skipped when the table is built.
    /// </summary>
    [Serializable]
    public struct AnimationInfo
    {
        public string hash;
        public AnimationClip animation;
    }

    public AnimationClip AppearAnimation;
    public AnimationClip DestroyAnimation;
    public AnimationClip IdleAnimation;
    public AnimationClip FallAnimation;
    public AnimationClip FadeInAnimation;
    public AnimationClip FadeOutAnimation;
    public AnimationClip BumpDownAnimation;
    public AnimationClip LandingAnimation;
    public AnimationClip HintAnimation;

    public AnimationClip LockedAnimation;
    public AnimationClip DefeatAnimation;

    public AnimationInfo[] Animations;

    /// <summary>
    /// Maps each key to its clip's name; it is filled only in Awake, so PlayAnimation relies on
    /// Awake having run first.
    /// </summary>
    private Dictionary<String, String> _table;

    /// <summary>
    /// Unity's object-to-bool conversion is false for an unassigned or destroyed clip, so these
    /// name properties return an empty string, which the Play methods treat as "no clip".
    /// </summary>
    private string _appearAnimName { get { return AppearAnimation ? AppearAnimation.name : String.Empty; } }
    private string _destroyAnimName { get { return DestroyAnimation ? DestroyAnimation.name : String.Empty; } }
    private string _idleAnimName { get { return IdleAnimation ? IdleAnimation.name : String.Empty; } }
    private string _fallAnimName { get { return FallAnimation ? FallAnimation.name : String.Empty; } }
    private string _fadeInAnimName { get { return FadeInAnimation ? FadeInAnimation.name : String.Empty; } }
    private string _fadeOutAnimName { get { return FadeOutAnimation ? FadeOutAnimation.name : String.Empty; } }
    private string _bumpDownAnimName { get { return BumpDownAnimation ? BumpDownAnimation.name : String.Empty; } }
    private string _landingAnimName { get { return LandingAnimation ? LandingAnimation.name : String.Empty; } }
    private string _hintAnimName { get { return HintAnimation ? HintAnimation.name : String.Empty; } }
    private string _lockedAnimName { get { return LockedAnimation ? LockedAnimation.name : String.Empty; } }
    private string _defeatAnimName { get { return DefeatAnimation ? DefeatAnimation.name : String.Empty; } }

    private void Awake()
    {

        // The capacity is the full array length, counted before invalid entries are skipped.
        _table = new Dictionary<string, string>(Animations.Length);

        foreach (var info in Animations)
        {
            if (!String.IsNullOrEmpty(info.hash) && info.animation != null)
            {
                // Dictionary.Add throws on a repeated key, so each key may appear once among the
                // valid entries.
                _table.Add(info.hash, info.animation.name);
            }
        }
    }

    /// <summary>
    /// Returns false for a null component or an unknown key; otherwise it plays the stored clip
    /// name and returns true, whatever Animation.Play itself reports.
    /// </summary>
    public virtual bool PlayAnimation(Animation anim, string hash, bool queued = false)
    {
        if (anim != null && _table.ContainsKey(hash))
        {
            // By default PlayQueued waits for the animations already playing to finish, while Play
            // starts the clip now and stops others on its layer.
            if (queued) anim.PlayQueued(_table[hash]);
            else anim.Play(_table[hash]);
            return true;
        }

        return false;
    }

    /// <summary>
    /// This method and the other fixed-slot methods below follow one pattern: a null component or
    /// an empty clip name returns false, otherwise the clip is played or queued and true is
    /// returned.
    /// </summary>
    public bool PlayAppearAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_appearAnimName))
        {
            if (queued) anim.PlayQueued(_appearAnimName);
            else anim.Play(_appearAnimName);
            return true;
        }

        return false;
    }

    public bool PlayDestroyAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_destroyAnimName))
        {
            if (queued) anim.PlayQueued(_destroyAnimName);
            else anim.Play(_destroyAnimName);
            return true;
        }

        return false;
    }

    public bool PlayIdleAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_idleAnimName))
        {
            if (queued) anim.PlayQueued(_idleAnimName);
            else anim.Play(_idleAnimName);
            return true;
        }

        return false;
    }

    public bool PlayFallAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_fallAnimName))
        {
            if (queued) anim.PlayQueued(_fallAnimName);
            else anim.Play(_fallAnimName);
            return true;
        }

        return false;
    }

    public bool PlayFadeInAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_fadeInAnimName))
        {
            if (queued) anim.PlayQueued(_fadeInAnimName);
            else anim.Play(_fadeInAnimName);
            return true;
        }

        return false;
    }

    public bool PlayFadeOutAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_fadeOutAnimName))
        {
            if (queued) anim.PlayQueued(_fadeOutAnimName);
            else anim.Play(_fadeOutAnimName);
            return true;
        }

        return false;
    }

    public bool PlayBumpDownAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_bumpDownAnimName))
        {
            if (queued) anim.PlayQueued(_bumpDownAnimName);
            else anim.Play(_bumpDownAnimName);
            return true;
        }

        return false;
    }


    public bool PlayLandingAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_landingAnimName))
        {
            if (queued) anim.PlayQueued(_landingAnimName);
            else anim.Play(_landingAnimName);
            return true;
        }

        return false;
    }

    public bool PlayHintAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_hintAnimName))
        {
            if (queued) anim.PlayQueued(_hintAnimName);
            else anim.Play(_hintAnimName);
            return true;
        }

        return false;
    }

    public bool PlayLockedAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_lockedAnimName))
        {
            if (queued) anim.PlayQueued(_lockedAnimName);
            else anim.Play(_lockedAnimName);
            return true;
        }

        return false;
    }

    public bool PlayDefeatAnimation(Animation anim, bool queued = false)
    {
        if (anim != null && !String.IsNullOrEmpty(_defeatAnimName))
        {
            if (queued) anim.PlayQueued(_defeatAnimName);
            else anim.Play(_defeatAnimName);
            return true;
        }

        return false;
    }

    /// <summary>
    /// These checks pass the clip name straight to Animation.IsPlaying and do not test the
    /// component for null.
    /// </summary>
    public bool IsPlayBumpDownAnimation(Animation anim)
    {
        return anim.IsPlaying(_bumpDownAnimName);
    }

    public bool IsPlayIdleAnimation(Animation anim)
    {
        return anim.IsPlaying(_idleAnimName);
    }

    public bool IsPlayHintAnimation(Animation anim)
    {
        return anim.IsPlaying(_hintAnimName);
    }
}
