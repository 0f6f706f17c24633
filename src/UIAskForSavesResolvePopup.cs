using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The confirmation shown inside the saves resolver before a save is chosen: one panel for the
/// save on this device, one for the save on the server, each with its coins and level. The
/// resolver adds its own listener to selectButton.
/// </summary>
public class UIAskForSavesResolvePopup : UIPopupWindow
{
    public Button selectButton;

    [SerializeField] private GameObject localSavePanel;
    [SerializeField] private TMP_Text localCoinsText;
    [SerializeField] private TMP_Text localLevelText;

    [SerializeField] private GameObject serverSavePanel;
    [SerializeField] private TMP_Text serverCoinsText;
    [SerializeField] private TMP_Text serverLevelText;

    /// <summary>
    /// Shows (or hides) the local save's panel with the given texts; the server panel is hidden
    /// while the local one shows.
    /// </summary>
    public void ActivateSavePanelLocal(bool active, string coins, string level)
    {
        localCoinsText.text = coins;
        localLevelText.text = level;
        localSavePanel.SetActive(active);
        serverSavePanel.SetActive(!active);
    }

    public void ActivateSavePanelServer(bool active, string coins, string level)
    {
        serverCoinsText.text = coins;
        serverLevelText.text = level;
        serverSavePanel.SetActive(active);
        localSavePanel.SetActive(!active);
    }
}
