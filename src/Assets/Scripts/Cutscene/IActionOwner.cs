namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Whoever runs a stage of actions (the cut-scene manager, a character's own AI); actions ask
    /// it which character a generic character name stands for.
    /// </summary>
    public interface IActionOwner
    {
        /// <summary>
        /// Replaces the name when the owner plays it under another name; true when it did.
        /// </summary>
        bool TryRenameCharacterName(ref string characterName);
    }
}
