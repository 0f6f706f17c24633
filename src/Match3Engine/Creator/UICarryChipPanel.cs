/*
 * Editor panel for the level's jam settings: SetFromField fills three text fields from data.jam,
 * and SetToField parses them back into a new Jam.
 */
using Match3Engine.Creator;
using Match3Level;
using TMPro;

namespace Match3Engine.Creator
{
    public class UICarryChipPanel : UITaskPanel
    {
        public TMP_InputField changeInputField;
        public TMP_InputField maxInputField;
        public TMP_InputField totalInputField;

        public override void SetToField(FieldData data)
        {
            base.SetToField(data);

            // Empty or non-numeric text makes int.Parse throw; the empty catch swallows the
            // exception, so data.jam is left as it was.
            try
            {
                // changeInputField holds the chance value.
                int chance = int.Parse(changeInputField.text);
                int max = int.Parse(maxInputField.text);
                int total = int.Parse(totalInputField.text);

                // A zero in any field also leaves data.jam unchanged; for example, chance 5, max 0
                // and total 10 writes nothing.
                if (chance == 0 || max == 0 || total == 0)
                {
                    return;
                }

                data.jam = new Jam() { chance = chance, total = total, max = max };

            }
            catch
            {
            }

        }

        public override void SetFromField(FieldData data)
        {

            base.SetFromField(data);

            // With no jam, all three fields are blanked so values from an earlier level do not
            // remain.
            if (data.jam == null)
            {
                changeInputField.text = string.Empty;
                maxInputField.text = string.Empty;
                totalInputField.text = string.Empty;

                return;
            }

            changeInputField.text = data.jam.chance.ToString();
            maxInputField.text = data.jam.max.ToString();
            totalInputField.text = data.jam.total.ToString();


        }
    }

}
