/*
 * Maps the child UIChipPanel rows to and from the level's fruits array. Each Fruit pairs a row's
 * chip type, as num, with its probability.
 */
using Match3Engine.Creator;
using Match3Level;
using System.Collections.Generic;

namespace Match3Engine.Creator
{
    public class UIChipSetPanel : UITaskPanel
    {
        public override void SetToField(FieldData data)
        {

            base.SetToField(data);

            UIChipPanel[] chipPanels = GetComponentsInChildren<UIChipPanel>();

            List<Fruit> fruits = new List<Fruit>();

            for (int i = 0; i < chipPanels.Length; i++)
            {
                // int.Parse throws on empty or non-numeric text, which ends the save before
                // data.fruits is replaced.
                int probability = int.Parse(chipPanels[i].probabilityInputField.text);
                int colorId = (int)chipPanels[i].colorType; ;

                // Rows with zero or negative probability produce no Fruit, so they are absent from
                // the saved array.
                if (probability > 0)
                {
                    fruits.Add(new Fruit { probability = probability, num = colorId });

                }
            }

            data.fruits = fruits.ToArray();

        }

        public override void SetFromField(FieldData data)
        {

            base.SetFromField(data);

            // With no fruits array, the rows keep whatever text they already show instead of being
            // zeroed.
            if (data.fruits == null)
            {
                return;
            }

            UIChipPanel[] chipPanels = GetComponentsInChildren<UIChipPanel>();

            // Every row is zeroed first, so types missing from data.fruits show 0; for example,
            // fruits holding only num 2 leaves every other row at "0".
            foreach (var panel in chipPanels)
            {
                panel.probabilityInputField.text = "0";
            }

            foreach (var fruit in data.fruits)
            {
                foreach (var panel in chipPanels)
                {
                    if ((int)panel.colorType == fruit.num)
                    {
                        panel.probabilityInputField.text = fruit.probability.ToString();
                    }
                }
            }

        }
    }
}
