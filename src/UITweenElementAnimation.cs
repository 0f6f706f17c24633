/*
 * At Awake it collects the DOTweenAnimation components of every target object. PlayAnimation
 * restarts, on each target, the tweens that DOTween links to that object and the given id.
 * IsAnimationPlaying checks the collected components for one with that id whose tween is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class UITweenElementAnimation : MonoBehaviour
{
    public string animName;
    public GameObject[] goTargets;

    List<DOTweenAnimation> _tweenAnimations = new List<DOTweenAnimation>();

    private void Awake()
    {
        ForEachTarget(x => { _tweenAnimations.AddRange(x.GetComponents<DOTweenAnimation>()); });
    }

    /// <summary>
    /// The parameter hides the animName field, so the field is not used here.
    /// </summary>
    public void PlayAnimation(string animName)
    {
        ForEachTarget(x => DOTween.Restart(x, animName));
    }

    public bool IsAnimationPlaying(string animName)
    {
        return _tweenAnimations.Any(x => animName.Equals(x.id) && x.tween.IsPlaying());
    }

    void ForEachTarget(Action<GameObject> action)
    {
        for (var i = 0; i < goTargets.Length; i++)
        {
            action(goTargets[i]);
        }
    }
}
