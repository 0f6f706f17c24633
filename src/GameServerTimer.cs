/*
 * Tracks the offset between a server timestamp and the device clock, and returns device time
 * corrected by that offset, tagged as not connected, reliable or not reliable. UpdateServerTS must
 * run first; until then the result is plain device time.
 */
using Assets.Scripts.Quests;
using InGameEvents;
using UnityEngine;

public class GameServerTimer
{
    int _serverTS;
    int _diff;

    public GameServerTimer()
    {
    }

    public void UpdateServerTS(long ts)
    {
        // Server time arrives in milliseconds and is stored in whole seconds; _diff is the
        // server-minus-device offset at that moment.
        _serverTS = (int)(ts / 1000); //time in ms
        _diff = _serverTS - DateTimeUtils.GetCurrentTime();
    }

    public GameServerTimerResult GetCurrentServerTS(int availableServerTime = ConstantsNetwork.MAX_SERVER_TIME_SPAN)
    {
        var timerResult = new GameServerTimerResult();
        if (_serverTS == 0)
        {
            timerResult.status = GameServerTimerStatus.NotConnected;
            timerResult.value = DateTimeUtils.GetCurrentTime();
            return timerResult;
        }

        int devDiff = _serverTS - DateTimeUtils.GetCurrentTime();
        int currentTimestamp = DateTimeUtils.GetCurrentTime() + _diff;
        // Compares device time now against the last server stamp. For example, with stamp 1000,
        // offset 10, device time 5000 and window 3600, |1000 - 5000| = 4000 exceeds 3600, so the
        // corrected time 5010 is clamped to 4600.
        if (Mathf.Abs(devDiff) > availableServerTime)
        {
            timerResult.status = GameServerTimerStatus.NotReliable;
            timerResult.value = Mathf.Clamp(currentTimestamp, _serverTS - availableServerTime,
                _serverTS + availableServerTime);
            return timerResult;
        }

        timerResult.status = GameServerTimerStatus.Reliable;
        timerResult.value = currentTimestamp;
        return timerResult;
    }
}
