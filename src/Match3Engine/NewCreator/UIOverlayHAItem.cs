/*
 * Overlay view for a cell's animal values. It picks which of up to three images to show from the
 * animal id. It tints the shown image by whether the animal is inside. For any other id, the
 * images keep the state an earlier Show left.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    public class UIOverlayHAItem : UIOverlayItem
    {
        public Image animal_1;
        public Image animal_2;
        public Image animal_3;
        public Color disabledColor;
        public Color enabledColor;

        public override void Show(OverlayItem item, Match3Level.CellData data)
        {
            if (data.hA.animalId == 1020)
            {
                animal_1.enabled = true;
                animal_2.enabled = false;
                if (animal_3)
                    animal_3.enabled = false;

                // Enabled color when the animal is inside, disabled color otherwise.
                animal_1.color = !data.hA.animalInside ? disabledColor : enabledColor;
            }

            if (data.hA.animalId == 1021)
            {
                animal_2.enabled = true;
                animal_1.enabled = false;
                if (animal_3)
                    animal_3.enabled = false;

                animal_2.color = !data.hA.animalInside ? disabledColor : enabledColor;
            }

            if (data.hA.animalId == 1034)
            {
                // animal_3 is optional. Without it, id 1034 shows the first two images and leaves
                // their colors unchanged.
                if (animal_3)
                {
                    animal_3.enabled = true;
                    animal_2.enabled = false;
                    animal_1.enabled = false;
                    animal_3.color = !data.hA.animalInside ? disabledColor : enabledColor;
                }
                else
                {
                    animal_1.enabled = true;
                    animal_2.enabled = true;
                }
            }
            else if (data.hA.animalId == -1 && data.hA.animalInside)
            {
                animal_1.enabled = true;
                animal_2.enabled = true;

                animal_1.color = disabledColor;
                animal_2.color = disabledColor;
            }
            base.Show(item, data);
        }
    }
}
