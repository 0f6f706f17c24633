/*
 * Loading screen whose text is refreshed every 0.1 seconds while it is open, using the location
 * controller's loading progress string. A tick is skipped when no location controller exists,
 * which leaves the previous text in place.
 */
using UnityEngine;
using TMPro;

public class UIBundlesLoadingScreen : UIBaseWindow
{
    public TMP_Text progressTextElement;
    public UIUpdater progressTextUpdater;

    public override void OpenWindow()
    {
        progressTextUpdater.StartUpdater(UpdateProgressText, 0.1f);
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        progressTextUpdater.StopUpdater();
        base.CloseWindow();
    }

    private void UpdateProgressText()
    {
        LocationController locationController = MonoSingleton<GameController>.Instance.Locations;
        if (locationController != null)
        {
            progressTextElement.text = locationController.GetLoadingProgressString();
        }
    }
}
