/// <summary>
/// Location task with nothing to load; Do marks it complete immediately.
/// </summary>
public class EmptyLocationAssetTask : BaseLocationBundleAssetTask
{

    public EmptyLocationAssetTask(string bundleName) : base(bundleName)
    {

    }

    public override void Do()
    {
        IsCompleted = true;
    }
}
