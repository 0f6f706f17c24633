namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// A node of a cut-scene asset that holds actions and puts them into a stage to be run.
    /// </summary>
    public interface IActionsContainer
    {
        void SetActions(ActionStage stage);
    }
}
