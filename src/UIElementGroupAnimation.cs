/*
 * Forwards show and hide, with the same mode, to each child animation, and counts as playing while
 * any child is still playing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIElementGroupAnimation : UIElementBaseAnimation
{
    public List<UIElementBaseAnimation> childs;

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        childs.ForEach(x => x.HideElement(mode));
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        childs.ForEach(x => x.ShowElement(mode));
    }

    public override bool IsAnimationPlaying()
    {
        // An empty child list gives false.
        return childs.Any(x => x.IsAnimationPlaying());
    }
}
