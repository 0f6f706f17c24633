/*
 * Task panel for the lizard settings of the field data. SetToField builds a new LizardSettings
 * from four integer inputs. SetFromField shows the stored values, or blanks every input when there
 * are none.
 */
using Match3Engine;
using UnityEngine;
using TMPro;

namespace Match3Engine.Creator
{
	public class UILizardChipsPanel : UITaskPanel
	{
		public TMP_InputField totalInputField;
		public TMP_InputField bornMovesInputField;
		public TMP_InputField rebornMovesInputField;
		public TMP_InputField maxInputField;

		public override void SetToField(Match3Level.FieldData data)
		{
			base.SetToField(data);

			// Empty or non-numeric input throws inside the try and is discarded, leaving
			// lizardSettings unchanged.
			try
			{
				var total = int.Parse(totalInputField.text);
				var bornMoves = int.Parse(bornMovesInputField.text);
				var rebornMoves = int.Parse(rebornMovesInputField.text);
				var max = int.Parse(maxInputField.text);
				// A zero total or zero max counts as no lizard task, so the existing settings are
				// kept; e.g. total 5 and max 0 write nothing. Born and reborn counts may be zero.
				if (total == 0 || max == 0)
				{
					return;
				}
				Match3Level.FieldData fieldData = data;
				fieldData.lizardSettings = new Match3Level.LizardSettings()
				{
					lizardLevelTarget = total,
					bornMovesCount = bornMoves,
					reBornMovesCount = rebornMoves,
					maxOnField = max
				};
			}
			catch
			{

			}
		}
		public override void SetFromField(Match3Level.FieldData data)
		{
			base.SetFromField(data);

			// Null settings mean the level has no lizard task, so the inputs are cleared to match.
			if (data.lizardSettings == null)
			{
				totalInputField.text = string.Empty;
				bornMovesInputField.text = string.Empty;
				rebornMovesInputField.text = string.Empty;
				maxInputField.text = string.Empty;
			}
			else
			{
				totalInputField.text = data.lizardSettings.lizardLevelTarget.ToString();
				bornMovesInputField.text = data.lizardSettings.bornMovesCount.ToString();
				rebornMovesInputField.text = data.lizardSettings.reBornMovesCount.ToString();
				maxInputField.text = data.lizardSettings.maxOnField.ToString();
			}
		}
	}
}
