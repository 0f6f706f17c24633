/// <summary>
/// One stage of a dialogue asset. Nothing in the game reads a stage's content.
/// </summary>
[System.Serializable]
public class DialogueStage
{
}
