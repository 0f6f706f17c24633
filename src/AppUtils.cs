/*
 * Static helpers for opening links and mail, building version and device strings, and composing
 * the issue-report mail text. Device, OS, RAM and version values come from Unity's SystemInfo,
 * Application and the general settings in ResourceManager. Android-specific values are delegated
 * to AndroidUtils. When no advertising id has arrived yet, GetAdvertisingId falls back to the
 * IronSource agent.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public static class AppUtils
{
    public static void OpenLinkInNewTab(string url, bool isfbLink = false)
    {
        if (!isfbLink)
        {
            Application.OpenURL(url);
        }
        else
        {
            if(CheckPackageAppIsPresent("com.facebook.katana"))
            {
                Application.OpenURL(@"fb://page/100000000000001");
            }
            else
            {
                Application.OpenURL(url);
            }
        }
    }

    public static string GetQueryString()
    {
        int separatorIndex = Application.absoluteURL.IndexOf("?");

        // Returns the text after the first '?' up to any later '?', or an empty string when the
        // URL has no '?'.
        return separatorIndex == -1 ? string.Empty : Application.absoluteURL.Split("?"[0])[1];
    }

    public static void SendEmail(string email, string subject, string body)
    {
        var escapedSubject = EscapeURL(subject);
        var escapedBody = EscapeURL(body);

        // Subject and body are escaped so spaces, '&' and '?' inside them cannot break the mailto
        // query.
        string mail = $"mailto:{email}?subject={escapedSubject}&body={escapedBody}";
        Application.OpenURL(mail);
    }

    public static string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public static void ShowInviteButton()
    {
    }

    public static void ShowFacebookIdInWeb()
    {
    }

    public static void ShowInternalIdInWeb(string id)
    {

    }

    /// <summary>
    /// Walks the full installed-package list through JNI, calling getInstalledPackages with flags
    /// 0, and returns true at the first package whose name compares equal.
    /// </summary>
    private static bool CheckPackageAppIsPresent(string package)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject installedPackages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);

        int size = installedPackages.Call<int>("size");

        for (int i = 0; i < size; i++)
        {
            AndroidJavaObject pack =
            installedPackages.Call<AndroidJavaObject>
            ("get", i);
            string name = pack.Get<string>("packageName");
            if (name.CompareTo(package) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public static string GetGameVersion()
    {
        var bundleVersionCode = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        // For example, version "1.2.3", androidVersionCode 45 and MajorBundleVersionInt 7 give
        // "1.2.3 (45) bv=7".
        return $"{Application.version} ({ResourceManager.GetGeneralSettings().androidVersionCode}) bv={bundleVersionCode}";
    }

    public static string GetReportIssueMail(int coins, Match3Engine.Match3Type match3Type, string match3Key, int level, string project, string issue)
    {
        // The localized template gets positional arguments {0} to {9} in this order: user id, OS,
        // device model, game version, RAM, advertising id, coins, level text, project, issue.
        var robotText = Language.Get("Mail.ReportIssue.Text2", "Common");
        // For example, level 5 with key "abc" gives "5,Type=<type>,Key=abc".
        var levelType = $"{level},Type={match3Type},Key={match3Key}";
        var text = string.Format(
            robotText,
            GetActualUserId(true), 
            GetOperatingSystem(),
            GetDeviceModel(),
            GetGameVersion(),
            GetRam(),
            GetAdvertisingId(),
            coins,
            levelType,
            project,
            issue);
        return text;
    }
    
    public static string GetRam()
    {
        return $"{SystemInfo.systemMemorySize}MB";
    }

    public static string GetActualUserId(bool forAuth)
    {
        return GameServer.Instance.GetActualId;
    }

    public static long GetCurrentUnixTimestampMillis()
    {
        var timeSpan = DateTime.UtcNow - UnixEpoch;
        // Milliseconds since 1970-01-01 UTC, with the fractional part truncated by the cast.
        return (long)timeSpan.TotalMilliseconds;
    }

    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel;
    }

    public static string GetOperatingSystem()
    {
        return SystemInfo.operatingSystem;
    }

    public static string GetAdvertisingId()
    {
        var admobId = AndroidUtils.GetAdvertisingId();

        // The AndroidUtils value is null until its async callback fires, and this falls back to
        // IronSource in that case or when the value is empty.
        return string.IsNullOrEmpty(admobId) ? IronSource.Agent.getAdvertiserId() : admobId;
    }

    public static string GetInstallReferrer()
    {
        return AndroidUtils.GetInstallReferrer();
    }

    public static string GetMobileOSVersion()
    {
        var version = SystemInfo.operatingSystem;
        var match = _osVersionRegex.Match(version);

        if (match.Success)
        {
            // Group 0 is the whole first dotted number anywhere in the string, e.g. "9.0" from
            // "Android OS 9.0 / API-28". The string is returned unchanged if there is no match.
            version = match.Groups[0].Value;
        }

        return version;
    }

    public static string GetScreenResolutionString()
    {
        return $"{Screen.currentResolution.width} x {Screen.currentResolution.height}";
    }

    public static string GetDeviceId()
    {
        return UnityEngine.SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// A different pattern from the AndroidUtils one: it has no "Android OS" prefix, so it also
    /// matches on other platforms.
    /// </summary>
    private static Regex _osVersionRegex = new Regex(@"\d+\.\d+(\.\d+)?");
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

}
