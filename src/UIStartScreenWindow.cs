/*
 * Start screen window. The start button hands off to the scene loader. Window creation fills the
 * version label and shows the cheat button only in development builds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIStartScreenWindow : UIBaseWindow 
{
    public GameObject ResetButton, CheatButton;
    public GameObject StartButton;
    public GameObject FacebookButton;
    public GameObject GameName;
    public GameObject Loading;
    public Toggle EnableLogs;

    public TMP_Text versionTextElement;

    public void OnStartButtonClick()
    {
        MonoSingleton<SceneLoader>.Instance.StartGame();
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();
        versionTextElement.text = GetVersionText();
        // The cheat button is hidden first and re-enabled only when Debug.isDebugBuild is true, so
        // release builds never show it.
        CheatButton.SetActive(false);
        if (Debug.isDebugBuild)
        {
            CheatButton.SetActive(true);
        }
    }

    private string GetVersionText()
    {
        var majorInt = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        // Produces "app version (Android version code) bv=major bundle version", reading general
        // settings for the last two values.
        return string.Format("{0} ({1}) bv={2}", Application.version, ResourceManager.GetGeneralSettings().androidVersionCode, majorInt);
    }
}
