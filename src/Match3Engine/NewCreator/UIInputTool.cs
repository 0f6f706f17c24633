/*
 * View component exposing the Button of an input tool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator
{
    public class UIInputTool : MonoBehaviour
    {
        public Button button;
    }
}
