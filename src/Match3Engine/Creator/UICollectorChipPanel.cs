/*
 * Edits one of a level's three collection goals through two text inputs. SetFromField copies the
 * chosen goal's colour id and count from FieldData into the inputs, and SetToField parses the
 * inputs back into a new goal object. The taskType field selects which of goal1, goal2 and goal3
 * both methods read and write. Each method calls its base version before touching the goal.
 */
using Match3Engine.Creator;
using Match3Level;
using TMPro;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class UICollectorChipPanel : UITaskPanel
    {
        /// <summary>
        /// Picks which of the three collection goals this panel edits.
        /// </summary>
        public enum CollectTaskType
        {
            First,
            Second,
            Third
        }

        /// <summary>
        /// Set per panel instance; each case reads and writes only its own goal, so the other two
        /// goals in the same FieldData stay untouched.
        /// </summary>
        public CollectTaskType taskType;

        public TMP_InputField countInputField;
        public TMP_InputField colorInputField;

        /// <summary>
        /// A count of zero clears the selected goal; otherwise the goal is replaced with the
        /// entered colour and count.
        /// </summary>
        public override void SetToField(FieldData data)
        {
            // The base call runs before the try, so whatever the base writes is kept even when the
            // goal inputs fail to parse.
            base.SetToField(data);

            // Either field failing to parse leaves the goal as it was, because the error is
            // ignored.
            try
            {
                int count = int.Parse(countInputField.text);
                // Both inputs are parsed before any write. For example, count "5" with an empty
                // colour throws here and the goal keeps its old value. Count "0" with an
                // unparseable colour also throws, so the goal is not cleared either.
                int colorId = int.Parse(colorInputField.text);

                switch (taskType)
                {
                    case CollectTaskType.First:
                        // Only exactly zero clears the goal; any other parsed count, negative
                        // included, builds a goal.
                        if (count == 0)
                        {
                            data.goal1 = null;
                            return;
                        }

                        // A fresh object replaces the old goal, so nothing from it carries over;
                        // inputs "3" and "12" give colorId 3 and count 12.
                        data.goal1 = new Goal1() { colorId = colorId, count = count };

                        break;
                    case CollectTaskType.Second:
                        if (count == 0)
                        {
                            data.goal2 = null;
                            return;
                        }

                        data.goal2 = new Goal2() { colorId = colorId, count = count };

                        break;
                    case CollectTaskType.Third:
                        if (count == 0)
                        {
                            data.goal3 = null;
                            return;
                        }

                        data.goal3 = new Goal3() { colorId = colorId, count = count };

                        break;

                }

            }
            catch
            {
            }

        }

        public override void SetFromField(FieldData data)
        {

            base.SetFromField(data);

            // When the selected goal is null the fields are cleared, so no earlier text is kept.
            switch (taskType)
            {
                case CollectTaskType.First:
                    if (data.goal1 == null)
                    {
                        colorInputField.text = string.Empty;
                        countInputField.text = string.Empty;
                        return;
                    }
                    // Plain integer text is written, so a later SetToField parses the same values
                    // back unchanged.
                    colorInputField.text = data.goal1.colorId.ToString();
                    countInputField.text = data.goal1.count.ToString();


                    break;
                case CollectTaskType.Second:
                    if (data.goal2 == null)
                    {
                        colorInputField.text = string.Empty;
                        countInputField.text = string.Empty;
                        return;
                    }
                    colorInputField.text = data.goal2.colorId.ToString();
                    countInputField.text = data.goal2.count.ToString();

                    break;
                case CollectTaskType.Third:
                    if (data.goal3 == null)
                    {
                        colorInputField.text = string.Empty;
                        countInputField.text = string.Empty;
                        return;
                    }
                    colorInputField.text = data.goal3.colorId.ToString();
                    countInputField.text = data.goal3.count.ToString();

                    break;

            }
            

        }
    }
}
