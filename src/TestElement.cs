/*
 * Holds the label and button of one dropdown row.
 */
using InGameEvents;
using Network.InGameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TestElement : MonoBehaviour
{
    public TMP_Text key;
    public Button button;
}
