/*
 * A window type with no behavior of its own beyond UIBaseWindow.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIWaitBackground : UIBaseWindow
{
}
