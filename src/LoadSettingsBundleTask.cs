/// <summary>
/// After the settings bundle loads, switches again to the current language, passing true.
/// </summary>
public class LoadSettingsBundleTask : LoadInitialBundleTask
{
    public LoadSettingsBundleTask(string bundleName) : base(bundleName)
    {
    }

    public override void DoPostAction()
    {        
        base.DoPostAction();
        Language.SwitchLanguage(Language.CurrentLanguage(), true);
    }
}
