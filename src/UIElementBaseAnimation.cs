/*
 * Base for show and hide animations of one RectTransform, with a mode per call and a check for
 * whether one is running.
 */
using UnityEngine;

public abstract class UIElementBaseAnimation : MonoBehaviour
{
    public RectTransform TargetElement;

    public abstract void ShowElement(UIAnimationMode mode = UIAnimationMode.Default);

    public abstract void HideElement(UIAnimationMode mode = UIAnimationMode.Default);

    public abstract bool IsAnimationPlaying();
}
