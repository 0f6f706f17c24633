/*
 * Daily-task part that turns spending of one soft currency into progress. It subscribes to
 * GameController.OnCurrencyChanged in OnInit and unsubscribes in OnReset or EndEvent.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;
using InGameEvents;

namespace DailyTasks
{
	[NodeGroup("DailyTasks")]
	public class DailyTaskCurrencySpentLogic : EventPart
	{
		protected DailyTaskSubEventItem eventItem;


		/// <summary>
		/// Only a change in this currency type counts.
		/// </summary>
		[SerializeField] private SoftCurrencyType _currenyType;



		public override void OnInit()
		{
			eventItem = (DailyTaskSubEventItem)EventItem;
			MonoSingleton<GameController>.Instance.OnCurrencyChanged += this.OnCurrencyChanged;
		}


		private void OnCurrencyChanged(SoftCurrencyType currencyType, ValueChangedArgs<int> value)
		{
			// Gains and changes in other currencies are ignored, and so is everything once the cap
			// is reached.
			if (eventItem.Progress >= eventItem.MaxProgress || currencyType != _currenyType)
			{
				return;
			}

			// A negative difference means currency was spent.
			var changeCurrency = value.New - value.Old;
			if (changeCurrency < 0)
			{
				// Subtracting the negative change adds the amount spent: Old 500, New 350 gives
				// -150, so progress 20 becomes 170, then Min caps it at a MaxProgress of 100.
				var prefComplete = eventItem.Progress - changeCurrency;
				eventItem.Progress = Mathf.Min(eventItem.MaxProgress, prefComplete);
			}
		}

		public override void OnReset()
		{
			base.OnReset();
			MonoSingleton<GameController>.Instance.OnCurrencyChanged -= this.OnCurrencyChanged;
		}

		public override void EndEvent()
		{
			base.EndEvent();
			MonoSingleton<GameController>.Instance.OnCurrencyChanged -= this.OnCurrencyChanged;
		}
	}
}
