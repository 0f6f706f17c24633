namespace CyroNia.SafetyResolver
{
    /// <summary>
    /// What a resolver does with two saves when no choice is asked of the player: keep the save on
    /// this device, or merge nothing (Disabled) and let the resolver decide.
    /// </summary>
    public enum AutoMergeBehaviour
    {
        Disabled,
        KeepLocalSaves
    }
}
