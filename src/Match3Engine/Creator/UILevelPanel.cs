/*
 * Copies level balance values between three input fields and LevelLoadController.currLevelBalance:
 * energy to capacity, moves to steps, and time to time. SetToField runs before a save and
 * SetFromField after a load, both called by the creator window.
 */
using UnityEngine;
using TMPro;

namespace Match3Engine.Creator
{
	public class UILevelPanel : MonoBehaviour
	{
		public TMP_InputField energyField;
		public TMP_InputField movesField;
		public TMP_InputField timeField;

		public void SetToField()
		{
			// An empty or non-numeric field throws, and the empty catch discards it, leaving the
			// balance as it was.
			try
			{
				var energy = int.Parse(energyField.text);
				var moves = int.Parse(movesField.text);
				var time = int.Parse(timeField.text);

				// A level needs a move or time limit, so with both zero nothing is written. Time
				// wins when both are set: moves 10 and time 30 store steps 0 and time 30.
				if (moves == 0 && time == 0)
				{
					return;
				}
				if (time > 0)
				{
					moves = 0;
				}
				if (moves > 0)
				{
					time = 0;
				}
					
				LevelLoadController.currLevelBalance.capacity = energy;
				LevelLoadController.currLevelBalance.steps = moves;
				LevelLoadController.currLevelBalance.time = time;
			}
			catch
			{

			}

		}
		public void SetFromField()
		{
			// With no loaded field or no balance, all three inputs are blanked rather than showing
			// stale numbers.
			if (CreatorFieldAssistant.main.fieldData == null || LevelLoadController.currLevelBalance == null)
			{
				energyField.text = string.Empty;
				movesField.text = string.Empty;
				timeField.text = string.Empty;
			}
			else
			{
				energyField.text = LevelLoadController.currLevelBalance.capacity.ToString();
				movesField.text = LevelLoadController.currLevelBalance.steps.ToString();
				timeField.text = LevelLoadController.currLevelBalance.time.ToString();
			}
		}
	}
}
