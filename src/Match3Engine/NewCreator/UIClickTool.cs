/*
 * View of a one-button tool; ClickTool wires this button to OnSelect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    public class UIClickTool : MonoBehaviour
    {
        public Button button;
    }
}
