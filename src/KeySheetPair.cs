using System;

/// <summary>
/// A localised text reference: the key and the sheet it lives in, as Language.Get takes them.
/// </summary>
[Serializable]
public class KeySheetPair
{
    public string key;
    public string sheet;
}
