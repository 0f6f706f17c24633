/*
 * Plays a window's open and close animations through DOTweenAnimation components on the goTargets
 * objects, restarting on each target the tweens whose id is "open" or "close". Init gathers those
 * components once into _tweenAnimations, which the playing check, pause, complete and delay
 * methods then walk. The window counts as animating while any gathered tween without doNotWait is
 * playing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class UITweenWindowAnimation : UIBaseWindowAnimation
{
    private const string OPEN_ANIMATION_NAME = "open";
    private const string CLOSE_ANIMATION_NAME = "close";
    public GameObject[] goTargets;
    [NonSerialized]public List<DOTweenAnimation> _tweenAnimations = new List<DOTweenAnimation>();
    /// <summary>
    /// Init appends without clearing, so this flag keeps Awake and an earlier SetDelay from
    /// gathering the components twice.
    /// </summary>
    protected bool initialized;

    private void Awake()
    {
        if (!initialized)
        {
            Init();
        }
    }

    public void Init()
    {
        initialized = true;
        
        foreach (var go in goTargets)
        {
            _tweenAnimations.AddRange(go.GetComponents<DOTweenAnimation>());
        }
    }

    public override bool IsAnimationPlaying()
    {
        for (int i = 0; i < _tweenAnimations.Count(); i++)
        {
            // A component whose tween has not been built yet is skipped rather than dereferenced.
            if (_tweenAnimations[i].tween == null)
            {
                continue;
            }

            if (_tweenAnimations[i].tween.IsPlaying() && !_tweenAnimations[i].doNotWait)
            {
                return true;
            }
        }
        
        return false;
    }

    public void PlayCustomAnimation(string id)
    {
        foreach (var targetObject in goTargets)
        {
            // Restarts, delays included, every tween DOTween holds for this object under the given
            // id.
            DOTween.Restart(targetObject, id, true);
        }
    }

    [ContextMenu("PlayOpenAnimation")]
    public override void PlayOpenAnimation()
    {
        foreach (var targetObject in goTargets)
        {
            DOTween.Restart(targetObject, OPEN_ANIMATION_NAME, true);
        }
        
        PlayOpenAudio();
    }

    [ContextMenu("PlayCloseAnimation")]
    public override void PlayCloseAnimation()
    {
        foreach (var targetObject in goTargets)
        {
            DOTween.Restart(targetObject, CLOSE_ANIMATION_NAME, true);
        }
        
        PlayCloseAudio();
    }

    public override void UpdateAnimation()
    {

    }

    public override void HideImmediately()
    {
        // Jumps the close tweens to their end with callbacks, so the window reaches its closed
        // state in one call.
        CompleteAllTweeners(CLOSE_ANIMATION_NAME);
    }

    public override void ShowImmediately()
    {
        CompleteAllTweeners(OPEN_ANIMATION_NAME);
    }

    public void PauseAllTweeners(string animationName)
    {
        foreach (DOTweenAnimation tweenAnimation in _tweenAnimations)
        {
            if (animationName.Equals(tweenAnimation.id) && tweenAnimation.tween != null)
            {
                tweenAnimation.tween.Pause();
            }
        }
    }

    private void CompleteAllTweeners(string animationName)
    {
        foreach (DOTweenAnimation tweenAnimation in _tweenAnimations)
        {
            if (animationName.Equals(tweenAnimation.id) && tweenAnimation.tween != null)
            {
                tweenAnimation.tween.Complete(true);
            }
        }
    }

    public override void StopAnimation()
    {
        // Only playing tweens are completed, so idle or unbuilt ones keep their state.
        foreach (var tween in _tweenAnimations.Where(x => x.tween != null && x.tween.IsPlaying()))
        {
            tween.DOComplete();
        }
    }

    public override void SetDelay(float delay)
    {
        // May run before Awake, so it gathers the components itself.
        if (!initialized)
        {
            Init();
        }
        
        foreach (var change in _tweenAnimations)
        {
            if (change.tween != null)
            {
                change.tween.SetDelay(delay);
            }
            else
            {
                // No tween exists yet, so the delay is stored on the component for when it builds
                // its tween.
                change.delay = delay;
            }
        }
    }
}
