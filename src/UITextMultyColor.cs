/*
 * Builds a two-part rich-text string in which each pair's Key is the text and its Value is the
 * color, placed in an opening color tag.
 */
using System.Collections.Generic;

public static class UITextMultyColor
{ 
    public const string COLOR_BROWN_KEY = "#9C3C00FF";
    public const string COLOR_RED_KEY = "#FF2020FF";
    public const string COLOR_LIGHT_RED_KEY = "#BE3B1BFF";
    public const string COLOR_WHITE = "#FFFFFFFF";

    public static string GetStringWithColorKeys(KeyValuePair<string, string> firstPartData, KeyValuePair<string, string> secondPartData)
    {
        // No closing tags are added, so ("Hi ", COLOR_RED_KEY) and ("you", COLOR_WHITE) give
        // <color=#FF2020FF>Hi <color=#FFFFFFFF>you.
        return GetTagFromColor(firstPartData.Value) + firstPartData.Key + GetTagFromColor(secondPartData.Value) + secondPartData.Key;
    }

    private static string GetTagFromColor(string color)
    {
        string textColor = "<color=key>";
        textColor = textColor.Replace("key", color);
        return textColor;
    }
}
