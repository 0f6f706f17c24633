/*
 * One reward tier in the streak UI. Init spawns its rewards only once through the SpawnRewards
 * hook, which subclasses override. StartAnimate and StopAnimate switch the glow and play the
 * tween's open/idle or close animations. Activate and Deactivate tween the "_Sat" float on a
 * per-item copy of the grayscale material, which is applied to every child Image.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIStreakItem : MonoBehaviour
{
    private const string IDLE_ANIMATION                   = "idle";
    public        Material               grayscale;
    public        UITweenWindowAnimation tweenAnimation;
    public        GameObject             glow;

    public   bool InAnimation  { get; protected set; }
    /// <summary>
    /// Guards Init so that callers that re-init on each open, such as
    /// UIStreakTaskForLevelPartPopup, do not spawn rewards twice.
    /// </summary>
    protected bool m_IsInited;

    [NonSerialized]
    protected Image[] m_Images;

    [NonSerialized]
    protected Material m_MaterialCopy;

    private const string MATERIAL_PROPERTY = "_Sat";

    public void Init(Products.ProductsPack pack)
    {
        if (m_IsInited)
        {
            return;
        }

        m_IsInited = true;

        SpawnRewards(pack);
    }

    protected virtual void SpawnRewards(Products.ProductsPack pack)
    {
    }

    public void StartAnimate()
    {
        if (glow != null)
        {
            glow.SetActive(true);
        }

        // InAnimation becomes true only when a tween animation is assigned.
        if (tweenAnimation != null)
        {
            InAnimation = true;
            tweenAnimation.PlayOpenAnimation();
            tweenAnimation.PlayCustomAnimation(IDLE_ANIMATION);
        }
    }

    public void StopAnimate()
    {
        if (glow != null)
        {
            glow.SetActive(false);
        }

        if (tweenAnimation == null)
        {
            return;
        }

        // If nothing is playing, the method returns here and InAnimation keeps its value.
        if (!tweenAnimation.IsAnimationPlaying())
        {
            return;
        }

        InAnimation = false;
        tweenAnimation.PlayCloseAnimation();
        tweenAnimation.HideImmediately();
        tweenAnimation.PauseAllTweeners(IDLE_ANIMATION);
    }

    public void Deactivate(float time, float delay = 0)
    {
        AnimateGrayScale(0, time, delay);
    }

    public void Activate(float time, float delay = 0)
    {
        AnimateGrayScale(1, time, delay);
    }

    public void AnimateGrayScale(float endValue, float time, float delay)
    {
        // Child Images are gathered on the first call only.
        if (m_Images == null)
        {
            m_Images = GetComponentsInChildren<Image>();
        }

        if (m_MaterialCopy == null)
        {
            // A separate copy means tweening this item leaves the shared grayscale material
            // untouched.
            m_MaterialCopy = new Material(grayscale);
        }

        for (int i = 0; i < m_Images.Length; i++)
        {
            m_Images[i].material = m_MaterialCopy;
        }

        // Starts from the opposite value: Deactivate jumps to 1 and fades to 0, while Activate
        // goes from 0 to 1.
        m_MaterialCopy.SetFloat(MATERIAL_PROPERTY, 1 - endValue);
        var tweener = m_MaterialCopy.DOFloat(endValue, MATERIAL_PROPERTY, time);
        if (delay > 0)
        {
            tweener.SetDelay(delay);
        }

        tweener.Play();
    }
}
