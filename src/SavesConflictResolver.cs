/*
 * Decides whether the device keeps its local save or takes the server save, when the game starts,
 * on a mismatch, or when an account conflict appears. Each entry point builds a ConflictCase and
 * calls ResolveSaveConflict. That method loads the server save for the case's sync account and
 * tries a fixed series of automatic rules. If none applies, it opens a popup that lets the player
 * choose. OnConflictResolved, or OnAccountConflictResolved for account cases, then applies the
 * result and invokes the case's callback.
 */
using System;
using CyroNia.SafetyResolver;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SavesConflictResolver
{
    /// <summary>
    /// Set from the behaviour when a resolve begins and set to Resolved when a result is applied.
    /// On the splash screen, new requests are ignored until it is Resolved.
    /// </summary>
    public ResolveStatus CurrentResolveStatus { get; private set; }

    /// <summary>
    /// Two shared behaviour instances that every case reuses; start and account cases share the
    /// login one.
    /// </summary>
    BaseResolverBehaviour _onLoginResolver = new OnStartResolverBehaviour();
    BaseResolverBehaviour _onMismatchResolver = new OnMismatchResolverBehaviour();

    public void ResolveSaveConflictOnStart(GameServerAccount userAccount, Action<ResolveResult> callback)
    {
        var pack = new ConflictCase();
        pack.account = userAccount;
        pack.callback = callback;
        pack.behaviour = _onLoginResolver;
        pack.IsInitialConflictCase = true;
        ResolveSaveConflict(pack);
    }

    /// <summary>
    /// A mismatch case leaves IsInitialConflictCase false.
    /// </summary>
    public void ResolveSaveConflictOnMismatch(GameServerAccount userAccount, Action<ResolveResult> callback)
    {
        var pack = new ConflictCase();
        pack.account = userAccount;
        pack.callback = callback;
        pack.behaviour = _onMismatchResolver;
        ResolveSaveConflict(pack);
    }

    /// <summary>
    /// Builds an AccountsConflictCase, so the server save is loaded from conflictAccount, and the
    /// automatic keep on device and level match is skipped.
    /// </summary>
    public void ResolveAccountConflictOnStart(GameServerAccount userAccount, GameServerAccount conflictAccount, string reason, Action<ResolveResult> callback)
    {
        var account = new AccountsConflictCase();
        account.account = userAccount;
        account.callback = callback;
        account.behaviour = _onLoginResolver;
        account.conflictAccount = conflictAccount;
        account.reason = reason;
        ResolveSaveConflict(account);
    }

    void ResolveSaveConflict(ConflictCase cc)
    {
        // Returns early without calling the callback. This happens on the splash screen until a
        // conflict has been resolved, and always in the match-3 scene.
        if (SceneManager.GetActiveScene().name == "SplashScreen" && CurrentResolveStatus != ResolveStatus.Resolved)
            return;

        if (SceneLoader.Instance.CurrentSceneName == "Match3Scene")
            return;

        // The status is set before the asynchronous load, so it already reflects the behaviour
        // while the request is pending.
        CurrentResolveStatus = cc.behaviour.GetResolvingStatus();
        var syncAccount = cc.GetSyncAccount();

        GameServer.Instance.LoadSave(syncAccount, (serverSave) =>
        {
            // Local saves are read when the response arrives, not when the request starts.
            cc.localState = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
            cc.serverSave = serverSave;
            
            // The rules are checked in order, and the first one that matches decides. A game
            // error, a missing server state, the uls flag or a server SaveTime of 0 keep local.
            // Missing local saves or the uss flag take server. Anything else goes on to the device
            // and level test.
            if (serverSave.Status == GameServerResponseStatus.GameError)
            {
                OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                return;
            }
            if (serverSave.data.state == null)
            {
                OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                return;
            }
            if (serverSave.data.uls)
            {
                OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                return;
            }
            if (cc.localState == null || serverSave.data.uss)
            {
                OnConflictResolved(cc, ResolveResult.GetServerSaves);
                return;
            }
            if (serverSave.data.state.progressData.SaveTime == 0)
            {
                OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                return;
            }

            // Example: with the same did, local level 40 and server level 38, local is kept. With
            // local level 37, the popup shows. Account cases always reach the popup at this point.
            if (!(cc is AccountsConflictCase) &&
                IsDeviceMatch(cc.localState, serverSave.data.state) &&
                cc.localState.progressData.Match3Level >= cc.serverSave.data.state.progressData.Match3Level)
            {
                OnConflictResolved(cc, ResolveResult.KeepLocalSaves);
                return;
            }

            // The dump is written as an error log, so it shows up even in logs that are filtered
            // to errors.
            LogSync(cc);
            
            ShowResolvePopup(cc);
            return;
        });
    }

    void LogSync(ConflictCase cc)
    {
        Debug.LogError(cc.ToString());
    }

    /// <summary>
    /// Compares the two device IDs with ordinal string equality; the local did must not be null.
    /// </summary>
    bool IsDeviceMatch(SaveUserData localSaves, SaveUserData serverSaves)
    {
        string clientDeviceID = localSaves.progressData.did;
        string serverDeviceID = serverSaves.progressData.did;
        return clientDeviceID.Equals(serverDeviceID);
    }

    void OnConflictResolved(ConflictCase cc, ResolveResult result)
    {
        // Account cases take their own path and skip all of the logic below.
        AccountsConflictCase acc = cc as AccountsConflictCase;
        if (acc != null)
        {
            OnAccountConflictResolved(acc, result);
            return;
        }

        CurrentResolveStatus = ResolveStatus.Resolved;

        // Records the server save date on the account, or the current time as a string when the
        // server sent no date.
        if (cc.serverSave.Status == GameServerResponseStatus.Ok)
        {
            cc.account.SaveDate = cc.serverSave.data.date == null
                ? DateTimeUtils.GetCurrentTime().ToString()
                : cc.serverSave.data.date;
        }

        if (result == ResolveResult.KeepLocalSaves)
        {
            // With local saves, the sync value is refreshed and the saves are uploaded. Without
            // them, fresh saves are created and nothing is uploaded.
            if (cc.localState != null)
            {
                cc.localState.progressData.UpdateSyncValue();
                GameServer.Instance.UploadSavePublic(cc.account, cc.localState);
            }
            else
            {
                cc.localState = GlobalStorageController.Instance.LocalStorage.GetNewLocalSaves();
            }

            cc.callback(ResolveResult.KeepLocalSaves);
        }
        else
        {
            // If the server save needs a newer build, the hard update popup opens, the callback is
            // never invoked and the status stays Resolved.
            if (cc.serverSave.data.state.progressData.MinSupportedVersion >
                ResourceManager.GetGeneralSettings().GetBuildNumber())
            {
                ShowHardUpdatePopup(cc);
                return;
            }

            cc.serverSave.data.state.progressData.UpdateSyncValue();
            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(cc.serverSave.data.state);

            // Outside the splash screen, the callback is delayed until the main scene finishes
            // reloading; on the splash screen it fires at once.
            if (SceneManager.GetActiveScene().name != "SplashScreen")
            {
                GameController.Instance.OnMainSceneLoaded = () => { cc.callback(ResolveResult.GetServerSaves); };
                SceneLoader.Instance.ReloadMainScene();
                GameController.Instance.SoftReset();
            }
            else
            {
                cc.callback(ResolveResult.GetServerSaves);
            }
        }
    }

    void OnAccountConflictResolved(AccountsConflictCase acc, ResolveResult result)
    {
        CurrentResolveStatus = ResolveStatus.Resolved;

        if (acc.serverSave.Status == GameServerResponseStatus.Ok)
        {
            acc.conflictAccount.SaveDate = acc.serverSave.data.date == null
                ? DateTimeUtils.GetCurrentTime().ToString()
                : acc.serverSave.data.date;
        }

        if (result == ResolveResult.KeepLocalSaves)
        {
            // Keeping local saves links the conflicting account to the service with the stored
            // reason, and no save is uploaded.
            GameServer.Instance.LinkService(acc.conflictAccount, acc.reason);
            acc.callback(ResolveResult.KeepLocalSaves);
        }
        else
        {
            // Taking server saves writes the other account's state locally before switching the
            // active account to it.
            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(acc.serverSave.data.state);
            GameServer.Instance.ChangeAccount(acc.conflictAccount);

            if (SceneManager.GetActiveScene().name != "SplashScreen")
            {
                GameController.Instance.OnMainSceneLoaded = () => { acc.callback(ResolveResult.GetServerSaves); };
                SceneLoader.Instance.ReloadMainScene();
                GameController.Instance.SoftReset();
            }
            else
            {
                acc.callback(ResolveResult.GetServerSaves);
            }
        }
    }

    /// <summary>
    /// True only when both the level and SavedCoins are equal.
    /// </summary>
    bool IsSavesMainDataMatch(SaveUserData localSaves, SaveUserData serverSaves)
    {
        int serverMaximumLevel = serverSaves.progressData.Match3Level;
        int localMaximumLevel = localSaves.progressData.Match3Level;
        int serverCoinsAmount = serverSaves.progressData.SavedCoins;
        int localCoinsAmount = localSaves.progressData.SavedCoins;
        return serverMaximumLevel == localMaximumLevel && serverCoinsAmount == localCoinsAmount;
    }

    /// <summary>
    /// Shows both saves side by side. The player's choice feeds back into OnConflictResolved, where
    /// true keeps local saves and false takes server saves.
    /// </summary>
    void ShowResolvePopup(ConflictCase cc)
    {
        var serverMaximumLevel = cc.serverSave.data.state.progressData.Match3Level;
        var localMaximumLevel = cc.localState.progressData.Match3Level;
        var serverCoins = cc.serverSave.data.state.progressData.SavedCoins;
        var localCoins = cc.localState.progressData.SavedCoins;
        var window = UIMainController.Instance.GetWindow<UISavesResolver>(WindowNames.SavesResolverWindow);

        window.OpenWindow();
        window.currentCoinsText.text = localCoins.ToString();
        window.currentLevelText.text = localMaximumLevel.ToString();
        window.serverCoinsText.text = serverCoins.ToString();
        window.serverLevelText.text = serverMaximumLevel.ToString();
        // SaveTime is turned into a date with UnixTimeToDateTime and formatted with the invariant
        // culture, so the text is the same on every device locale.
        window.serverTimeText.text = DateTimeUtils
            .UnixTimeToDateTime(cc.serverSave.data.state.progressData.SaveTime)
            .ToString(CultureInfo.InvariantCulture);
        window.currentTimeText.text = DateTimeUtils
            .UnixTimeToDateTime(cc.localState.progressData.SaveTime)
            .ToString(CultureInfo.InvariantCulture);

        window.SelectCallBack = (bool stayCurrentSaves) =>
        {
            OnConflictResolved(cc, stayCurrentSaves ? ResolveResult.KeepLocalSaves : ResolveResult.GetServerSaves);
        };
    }

    void ShowHardUpdatePopup(ConflictCase cc)
    {
        var window = UIMainController.Instance.GetWindow<UIUpdatePopup>(WindowNames.UpdatePopup);
        window.updateType = UIUpdatePopup.UpdateType.HardUpdate;
        // Opens the hard update popup with an empty callback, so closing it does not resume the
        // conflict flow.
        window.OpenPopup(x => { }, false);
    }
}
