/// <summary>
/// The mixer groups AudioManager.GetMixer hands out.
/// </summary>
public enum AudioMixerGroupType
{
    SFX,
    Music,
}
