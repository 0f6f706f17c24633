/*
 * Configures the BackOffice SDK from general settings and then starts it: the production flag,
 * logging that follows debug mode, and the Android store (Amazon or Google). SetStore runs before
 * InitSDK, so the store is already chosen when the SDK starts, and InitFAQ comes last.
 */
using BackOfficeSDK;
using UnityEngine;

public class BackOfficeInitializer
{
    public void InitBackOffice()
    {
        DorberoSettings.Instance.IsProduction = ResourceManager.GetGeneralSettings().IsProductionBuild();

        bool needEnableLog = ResourceManager.GetGeneralSettings().DebugMode;
        BackOffice.LogEnable = needEnableLog;
        Debug.LogFormat("Bo logs: {0}", needEnableLog);
        
        SetStore();

        BackOffice.InitSDK();
        BackOffice.InitFAQ();
    }

    private void SetStore()
    {
        if (GeneralSettings.IsAmazonBuild())
        {
            Debug.Log("Amazon Store");
            BackOffice.Store = AndroidStore.Amazon;
        }
        else
        {
            Debug.Log("Google Store");
            BackOffice.Store = AndroidStore.Google;
        }
    }
}
