/*
 * Lives-full popup with no behavior beyond the base popup window.
 */
using TMPro;
using UnityEngine;

public class UILivesFullPopup : UIPopupWindow
{
}
