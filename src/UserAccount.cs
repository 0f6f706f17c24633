/*
 * Base for an account source: subclasses supply the token and id, and by default an account is
 * always active and authenticates as a device.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class UserAccount
{
    public abstract string GetToken();

    public abstract string GetUserId();

    public virtual bool IsActive()
    {
        return true;
    }

    public virtual string GetServerAuthType()
    {
        return "Device";
    }
}
