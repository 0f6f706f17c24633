/*
 * Starts a LiveTune snapshot with the given name and duration, and finishes the node at once.
 */
using Assets.Scripts.Cutscene;

[NodeGroup("Analytics/LiveTune")]
public class LiveTuneStartTimedSnapshotNode : ActionNode {

    public string snapshotName;
    public long duration;

    public LiveTuneStartTimedSnapshotNode() {

    }

    public override void Start() {
        base.Start();
        // The node does not wait for the duration to run out.
        LiveTuneController.StartTimedSnapshot(snapshotName, duration);
        Finish();
    }
}
