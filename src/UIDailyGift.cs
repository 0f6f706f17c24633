/*
 * Skips spawning and the grow tween, leaving SendGiftEnd to fly the existing gift.
 */
using System.Collections;
using UnityEngine;

public class UIDailyGift : UIAnimatedGift
{
   
    public override IEnumerator SendGiftStart() {
        yield return null;
    }

}
