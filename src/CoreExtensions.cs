/*
 * Extension methods that read an exception's HResult through reflection and test it against two
 * disk-full HRESULT codes. IsDiskFull builds on HRResult.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class CoreExtensions
{
    public const Int32 HR_ERROR_HANDLE_DISK_FULL = -2147024857;
    public const Int32 HR_ERROR_DISK_FULL = -2147024784;

    public static int HRResult(this Exception e)
    {
        // The binding flags cover both public and non-public instance properties, so the property
        // is found either way; the first one named HResult is used.
        var getters = e.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        var result = 0;

        foreach (PropertyInfo getter in getters)
        {
            if (getter.Name == "HResult")
            {
                result = (int)getter.GetValue(e, null);
                break;
            }
        }

        // Stays 0 when no HResult property is found, and IsDiskFull then returns false.
        return result;
    }

    public static bool IsDiskFull(this Exception e)
    {
        var hrResult = e.HRResult();
        return hrResult == HR_ERROR_HANDLE_DISK_FULL || hrResult == HR_ERROR_DISK_FULL;
    }
}
