/*
 * Fallback account that uses the device's unique identifier as both token and user id; it keeps
 * the base IsActive of true and the Device auth type.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class DefaultUserAccount : UserAccount
{
    public override string GetToken()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public override string GetUserId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
