/// <summary>
/// Replaces the initial bundle set with just the main UI bundle.
/// </summary>
internal class MinimalBundleLoader : InitialBundlesLoader
{
    protected override void CreateTasks()
    {
        _tasksDict.Clear();
        _tasksDict.Add("ui_main", new LoadUIBundleTask("ui_main"));
    }
}
