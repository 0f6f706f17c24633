/// <summary>
/// Training event data holding a training id and an action id.
/// </summary>
public class TrackTrainingData
{
    public string trainingId;
    public string actionId;

    public TrackTrainingData(){ }
}
