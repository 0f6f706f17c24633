/*
 * Holds one save conflict as it moves through SavesConflictResolver: the account, the completion
 * callback, the chosen resolver behaviour and the initial-case flag. The resolver fills localState
 * and serverSave once the server save has loaded.
 */
using System;
using CyroNia.SafetyResolver;

public class ConflictCase
{
    public GameServerAccount account;
    public Action<ResolveResult> callback;
    public SaveUserData localState;
    public SaveResponse serverSave;
    public BaseResolverBehaviour behaviour;
    public bool IsInitialConflictCase;

    /// <summary>
    /// Virtual so that AccountsConflictCase can load another account's save; the base case syncs
    /// its own account.
    /// </summary>
    public virtual GameServerAccount GetSyncAccount()
    {
        return account;
    }

    /// <summary>
    /// Debug text used when a conflict reaches the popup. behaviour and localState fall back to
    /// placeholder text, but serverSave and account must be set.
    /// </summary>
    public override string ToString()
    {
        string mismatch = behaviour != null
            ? behaviour.IsMismatchBehaviour().ToString()
            : " behaviour is missing";
        string behaviourName = behaviour == null
            ? " behaviour is missing"
            : behaviour.GetDebugName();
        string localDeviceID = localState != null 
            ? localState.progressData.did
            : "null";
        string serverDeviceID = serverSave.data.state.progressData.did;
        int localLevel = localState != null
            ? localState.progressData.Match3Level
            : 0;
        int serverLevel = serverSave.data.state.progressData.Match3Level;
        return String.Format(@"
Id = {0}
IsMissMatch = {1}
GetDebugName = {2} 
IsInitialConflictCase = {3} 
localDeviceID = {4} 
serverDeviceID = {5} 
localLevel = {6} 
serverLevel = {7}
", account.Id, mismatch, behaviourName, IsInitialConflictCase, localDeviceID, serverDeviceID, localLevel, serverLevel);
    }
}
