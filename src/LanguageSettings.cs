using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Language setup, read from Resources/LanguageSettings when the application ships one. The
/// predefined sheet is the one always read from Resources (texts needed before the bundles load).
/// </summary>
public class LanguageSettings : ScriptableObject
{
    public const string NAME = "LanguageSettings";

    public string predefSheetTitle = "Predef";

    public string defaultSheetTitle = "Common";

    public LanguageCode defaultLanguage = LanguageCode.EN;

    /// <summary>
    /// Languages the player can choose, in menu order; empty means every LanguageCode.
    /// </summary>
    public List<LanguageCode> languages = new List<LanguageCode>();
}
