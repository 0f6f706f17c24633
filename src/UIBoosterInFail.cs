/*
 * Holds the label and image references for one booster entry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBoosterInFail : MonoBehaviour
{
    public TextMeshProUGUI Label;
    public Image Image;
}
