/*
 * UI component that sets a TextMeshPro label's text on Init.
 */
using TMPro;
using UnityEngine;

namespace ClassInspector {
    public class UILabel : MonoBehaviour {
        public TMP_Text label;
        public void Init(string text) {
            label.text = text;
        }
    }

}
