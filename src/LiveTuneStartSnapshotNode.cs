/*
 * Starts a LiveTune snapshot named by snapshotName and finishes at once without waiting.
 */
using Assets.Scripts.Cutscene;

[NodeGroup("Analytics/LiveTune")]
public class LiveTuneStartSnapshotNode : ActionNode {

    public string snapshotName;

    public LiveTuneStartSnapshotNode() {

    }

    public override void Start() {
        base.Start();
        LiveTuneController.StartSnapshot(snapshotName);
        Finish();
    }
}
