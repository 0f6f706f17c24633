using System;
using System.Text;
using EncryptStringSample;

/// <summary>
/// Reads parameters of the link the game was opened with (Application.absoluteURL, e.g.
/// ".../v2/link?tp=0&f=42&s=...") and signs the values the game puts into its own shared links
/// with the server key, the same HMAC that signs request bodies.
/// </summary>
public static class DeepLinkUtils
{
    /// <summary>
    /// The unescaped value of the query parameter, or null when the link has no such parameter.
    /// </summary>
    public static string GetParamFromLink(string key)
    {
        string query = AppUtils.GetQueryString();
        if (string.IsNullOrEmpty(query))
        {
            return null;
        }

        foreach (string pair in query.Split('&'))
        {
            int separator = pair.IndexOf('=');
            string name = separator < 0 ? pair : pair.Substring(0, separator);
            if (name == key)
            {
                return separator < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(separator + 1));
            }
        }

        return null;
    }

    public static string GetSign(string value)
    {
        return StringCipher.ComputeHmac(Encoding.UTF8.GetBytes(value), ConstantsNetwork.GetServerKeyBytes());
    }
}
