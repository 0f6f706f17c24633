/// <summary>
/// Languages by their two-letter code. The name is the prefix of the language sheet files
/// (Languages/EN_Common) and, in lower case, the locale sent to the server.
/// </summary>
public enum LanguageCode
{
    EN,
    RU,
    DE,
    FR,
    ES,
    IT,
    PT,
    TR,
    PL,
    NL,
    UK,
    JA,
    KO,
    ZH,
}
