/*
 * Shows the version text from general settings once, when the component starts.
 */
using TMPro;
using UnityEngine;

public class UIGameVersionText : MonoBehaviour
{

    public TextMeshProUGUI text;

    // Use this for initialization
    private void Start()
    {
        text.text = ResourceManager.GetGeneralSettings().GetVersionText();
    }
}
