/*
 * Starts DorberoId once BackOffice is ready and reports back through one caller-supplied callback.
 * InitDorberoId stores the callback and installs DorberoIdLogger. It then calls DorberoId.Init at
 * once in the editor or when BackOffice is already initialized, and otherwise from the
 * BackOffice.Initialize event. On success the listener methods push the account id into
 * DorberoIdTracker. Both success and failure invoke the callback, so the caller continues either
 * way. DorberoIdLogger forwards SDK messages to the Unity console only while DebugMode is on.
 */
using BackOfficeSDK;
using System;
using UnityEngine;

public class DorberoIdInitializer : IDorberoIdInitializationListener
{
    private Action _callback;

    private DorberoIdTracker _tracker = new DorberoIdTracker();

    public void InitDorberoId(Action callback)
    {
        _callback = callback;
        DorberoId.SetLogger(new DorberoIdLogger());

        if (Application.isEditor || BackOffice.IsInitialized)
        {
            DorberoId.Init(this);
        }
        else
        {
            // The event's success flag is not checked, so DorberoId.Init also runs after a failed
            // BackOffice start.
            BackOffice.Initialize += (success) =>
            {
                DorberoId.Init(this);
            };
        }
    }

    void IDorberoIdInitializationListener.OnInitialized(Account account)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("[DORBERO ID] Initialized");
            Debug.LogFormat("[DORBERO ID] Account id: {0}, guest: {1}", account.id, !account.isRegistered);
        }

        _tracker.UpdateUserId(account.id);

        if (_callback != null)
        {
            _callback();
        }
    }

    void IDorberoIdInitializationListener.OnInitializationFailed(Account account, string message)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("[DORBERO ID] Initialization failed. Reason: {0}", message);
            // The account is logged only when the SDK passed one with the failure.
            if (account != null)
            {
                Debug.LogFormat("[DORBERO ID] Account id: {0}, guest: {1}", account.id, !account.isRegistered);
            }
        }

        if (_callback != null)
        {
            _callback();
        }
    }
}

public class DorberoIdLogger : BackOfficeSDK.ILogger
{
    void BackOfficeSDK.ILogger.LogDebug(string message)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("[DORBERO ID] {0}", message);
        }
    }

    void BackOfficeSDK.ILogger.LogError(string message)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogErrorFormat("[DORBERO ID] {0}", message);
        }
    }
}
