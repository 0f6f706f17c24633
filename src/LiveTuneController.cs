/*
 * Connects the game to the LiveTune service. On singleton init it registers default settings with
 * a 60 fps target and a callback, and picks the production or sandbox endpoint from the general
 * settings. When settings arrive, the callback marks them received and, if cutscenes is set, ties
 * the action queue's start and finish to snapshots. For non-baseline segments it also parses the
 * JSON into LiveTuneSettings and applies its frame rate. The static snapshot helpers do nothing
 * until that callback has run.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Unity.LiveTune;
using UnityEngine.Events;
using Assets.Scripts;
using Assets.Scripts.Cutscene;

[Serializable]
class LiveTuneSettings {
    public int targetFrameRate;
    public const int DEFAULT_FRAME_RATE = 60;

    /// <summary>
    /// Constructing an instance also sets the application's frame rate to 60 right away, before any
    /// remote value arrives.
    /// </summary>
    public LiveTuneSettings() {
        Application.targetFrameRate = DEFAULT_FRAME_RATE;
        targetFrameRate = DEFAULT_FRAME_RATE;
    }

    public void Apply() {
        LiveTune.ChangeTargetFrameRate(this.targetFrameRate);
    }
}

public class LiveTuneController : MonoSingleton<LiveTuneController> {
    public bool cutscenes = false;
    public bool match3 = false;


    override protected void Init() {
        base.Init();
        LiveTuneSettings defaultSettings = new LiveTuneSettings();
        LiveTune.Init(Application.version, true, defaultSettings, GotSettings, GetEndPoint());
    }

    public static bool settingsReceived = false;

    void GotSettings(string settingsJson, bool isBaseline, string segmentName) {
        settingsReceived = true;
        if (cutscenes) {

            // These handlers are added on each callback invocation, so every invocation adds
            // another snapshot start and end per queue.
            ActionManager.OnQueueStarted += ()=>{StartSnapshot("Cutscene");};
            ActionManager.OnQueueFinished += EndSnapshot;
        }
        // Baseline segments keep the defaults passed in Init; only other segments' JSON is parsed
        // and applied.
        if (isBaseline)
            return;

        Debug.LogFormat("got new settings: {0}", segmentName);

        LiveTuneSettings settings = JsonUtility.FromJson<LiveTuneSettings>(settingsJson);
        settings.Apply();
    }


    LiveTune.Endpoint GetEndPoint()
    {

        if (ResourceManager.GetGeneralSettings().IsProductionBuild()) {
            return LiveTune.Endpoint.Production;
        }
        else
        {
            return LiveTune.Endpoint.Sandbox;
        }
    }


    public static void EndSnapshot()
    {
        if (settingsReceived)
            LiveTune.EndSnapshot();
    }

    public static void StartSnapshot(string snapshotName)
    {
        if (settingsReceived)
            LiveTune.StartSnapshot(snapshotName);
    }


    public static void StartTimedSnapshot(string snapshotName, long duration)
    {
        if (settingsReceived)
            LiveTune.StartTimedSnapshot(snapshotName, duration);
    }

    public static bool IsSnapshotRunning()
    {
        // Unlike the start and end helpers, this check is not gated by settingsReceived.
        return LiveTune.IsSnapshotRunning();
    }
}
