/*
 * Holds the art and tools containers and a selection event wired in the inspector; the class has
 * no behaviour of its own.
 */
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Match3Engine.NewCreator {
  public class UIToolSelectionTool : MonoBehaviour {
    public RectTransform artContainer;
    public RectTransform toolsContainer;

    public UnityEvent onAnySelect;
  }
}
