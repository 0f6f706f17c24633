/// <summary>
/// Text helpers on top of Language.
/// </summary>
public static class LocalizationUtils
{
    /// <summary>
    /// The text of key in the plural form for count in the current language: the sheet entry
    /// "key.one", "key.few", "key.many" or "key.other", falling back to "key.other" and then to
    /// key itself.
    /// </summary>
    public static string GetPluralized(string key, string sheet, int count)
    {
        string form = key + "." + GetPluralForm(Language.CurrentLanguage(), count);
        if (Language.Has(form, sheet))
        {
            return Language.Get(form, sheet);
        }
        string other = key + ".other";
        if (Language.Has(other, sheet))
        {
            return Language.Get(other, sheet);
        }
        return Language.Get(key, sheet);
    }

    private static string GetPluralForm(LanguageCode language, int count)
    {
        int n = count < 0 ? -count : count;
        int mod10 = n % 10;
        int mod100 = n % 100;
        switch (language)
        {
            case LanguageCode.RU:
            case LanguageCode.UK:
                if (mod10 == 1 && mod100 != 11)
                {
                    return "one";
                }
                if (mod10 >= 2 && mod10 <= 4 && (mod100 < 12 || mod100 > 14))
                {
                    return "few";
                }
                return "many";
            case LanguageCode.PL:
                if (n == 1)
                {
                    return "one";
                }
                if (mod10 >= 2 && mod10 <= 4 && (mod100 < 12 || mod100 > 14))
                {
                    return "few";
                }
                return "many";
            case LanguageCode.FR:
            case LanguageCode.PT:
                return n <= 1 ? "one" : "other";
            case LanguageCode.JA:
            case LanguageCode.KO:
            case LanguageCode.ZH:
            case LanguageCode.TR:
                return "other";
            default:
                return n == 1 ? "one" : "other";
        }
    }
}
