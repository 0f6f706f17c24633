/*
 * Task panel for the nuts settings of the field data, using three integer inputs for chance, max
 * and level. It writes a new Nuts object before a save and shows or clears the values after a
 * load.
 */
using Match3Engine;
using UnityEngine;
using TMPro;

namespace Match3Engine.Creator
{
	public class UITrashChipsPanel : UITaskPanel
	{
		public TMP_InputField changeInputField;
		public TMP_InputField maxInputField;
		public TMP_InputField levelInputField;

		public override void SetToField(Match3Level.FieldData data)
		{
			base.SetToField(data);

			// A parse failure on any input is caught and ignored, so nuts keeps its previous
			// value.
			try
			{
				var change = int.Parse(changeInputField.text);
				var max = int.Parse(maxInputField.text);
				var level = int.Parse(levelInputField.text);
				// All three values must be nonzero; e.g. chance 5, max 3 and level 0 leave the old
				// settings untouched.
				if (change == 0 || max == 0 || level == 0)
				{
					return;
				}
				Match3Level.FieldData fieldData = data;
				fieldData.nuts = new Match3Level.Nuts()
				{
					chance = change,
					level = level,
					max = max
				};
			}
			catch
			{

			}
		}
		public override void SetFromField(Match3Level.FieldData data)
		{
			base.SetFromField(data);

			if (data.nuts == null)
			{
				changeInputField.text = string.Empty;
				maxInputField.text = string.Empty;
				levelInputField.text = string.Empty;
			}
			else
			{
				// changeInputField holds the chance value.
				changeInputField.text = data.nuts.chance.ToString();
				maxInputField.text = data.nuts.max.ToString();
				levelInputField.text = data.nuts.level.ToString();
			}
		}
	}
}
