/// <summary>
/// Spawns the character when enabled and removes it when disabled.
/// </summary>
public class CharacterLocationAsset : ManualCharacterLocationAsset
{
    public void OnEnable()
    {
        Spawn();
    }
    
    public void OnDisable()
    {
        Remove();
    }
}
