/*
 * Language bundle tasks, which always ask for a loading screen. The settings_text bundle is always
 * queued; settings_languages is added once, and only when the current language appears in
 * Constants.ADDITIVE_LANGUAGES.
 */
using System.Collections.Generic;

public class LoadLanguagesTask : LoadInitialBundleTask
{
    public LoadLanguagesTask(string bundleName) : base(bundleName)
    {

    }

    public override bool IsLoadingScreenRequeired()
    {
        return true;
    }

    public static void CreateLanguagesTasks(Dictionary<string, BaseBundleAssetTask> tasks)
    {
        LanguageCode code = Language.CurrentLanguage();

        for (int i = 0; i < Constants.ADDITIVE_LANGUAGES.Length; ++i)
        {
            if (code == Constants.ADDITIVE_LANGUAGES[i])
            {
                LoadLanguagesTask taskWords = new LoadLanguagesTask("settings_languages");
                tasks.Add("settings_languages", taskWords);
                // Leaving here prevents a second Add of the same key, which Dictionary.Add would
                // reject.
                break;
            }
        }

        LoadLanguagesTask taskText = new LoadLanguagesTask("settings_text");
        tasks.Add("settings_text", taskText);
    }
}
