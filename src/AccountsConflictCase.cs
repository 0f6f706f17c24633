/*
 * A conflict case that points the resolver at a second account. GetSyncAccount returns
 * conflictAccount instead of the base account, so the server save that gets loaded and compared
 * belongs to that other account. ToString adds that account's ID and the reason text to the same
 * debug dump the base class builds.
 */
using System;

public class AccountsConflictCase : ConflictCase
{
    public GameServerAccount conflictAccount;
    public string reason;

    public override GameServerAccount GetSyncAccount()
    {
        return conflictAccount;
    }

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
        // serverSave and conflictAccount are read with no fallback, so both must be set before
        // this is called; only behaviour and localState have fallbacks.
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
conflictAccount.ID = {8}
reason = {9}
", account.Id, mismatch, behaviourName, IsInitialConflictCase, localDeviceID, serverDeviceID, localLevel, serverLevel, conflictAccount.Id, reason);
    }
}
