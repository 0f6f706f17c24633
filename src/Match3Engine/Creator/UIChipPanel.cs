/*
 * One row of the chip-set editor: a chip type plus its colour and probability input fields.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Match3Engine.Creator
{
    public class UIChipPanel : MonoBehaviour
    {
        public TMP_InputField colorInputField;
        public TMP_InputField probabilityInputField;

        public Constants.ChipType colorType;
     
    }
}
