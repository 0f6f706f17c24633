/*
 * Ends the current LiveTune snapshot and finishes the node at once.
 */
using Assets.Scripts.Cutscene;

[NodeGroup("Analytics/LiveTune")]
public class LiveTuneEndSnapshotNode : ActionNode {

    public LiveTuneEndSnapshotNode() {

    }

    public override void Start() {
        base.Start();
        LiveTuneController.EndSnapshot();
        Finish();
    }
}
