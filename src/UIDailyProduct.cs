/*
 * Animated gift variant whose start step only waits one frame. It skips the spawn and the show
 * tween, so the serialized gift is used as it is.
 */
using System.Collections;

using UnityEngine;

public class UIDailyProduct : UIAnimatedProduct
{
	public override IEnumerator SendGiftStart()
	{
		yield return null;
	}
}
