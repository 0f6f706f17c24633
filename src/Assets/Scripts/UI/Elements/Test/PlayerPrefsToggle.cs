/*
 * Binds a UI toggle to an integer PlayerPrefs entry: Awake loads the saved state, where only 1
 * means on, and every later change writes back 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Elements.Test
{
    public class PlayerPrefsToggle : MonoBehaviour
    {

        public string key;
        public Toggle toogle;


        // Use this for initialization
        void Awake()
        {
            toogle.isOn = PlayerPrefs.GetInt(key) == 1;
            // The listener is attached after the initial value is set, so loading the saved state
            // does not write it straight back.
            toogle.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(bool isOn)
        {
            PlayerPrefs.SetInt(key, isOn ? 1 : 0);
        }
    }
}
