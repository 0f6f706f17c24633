/*
 * Condition coroutine that finishes once the configured booster's count drops below its count at
 * the moment waiting began. While it waits, the tutorial mask stops catching raycasts, so taps can
 * reach the board underneath.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewFUE
{
	[Serializable]
	public class FUEWaitUntilBoosterWasteStepData : FUECondition
	{
		[SerializeField]
		protected BoosterType boosterType;

		public override IEnumerator Wait()
		{
			isFinished = false;
			// This is a snapshot taken once at the start, so a count of 3 means the wait ends when
			// the count reaches 2.
			var boosterCount = MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType);
			FUEController.fueInProgress.mask.GetComponent<UIImageMaskController>().mask.raycastTarget = false;
			yield return new WaitUntil(delegate
			{
				return MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) < boosterCount;
			});
			// Raycasts are switched back on only after a booster has been used.
			FUEController.fueInProgress.mask.GetComponent<UIImageMaskController>().mask.raycastTarget = true;
			isFinished = true;
		}
	}
}
