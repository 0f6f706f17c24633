/// <summary>
/// Attribute for audio.
/// </summary>
public class AudioClipNameAttribute : StringArrayAttribute
{
}
