/// <summary>
/// Attribute for audio.
/// </summary>
public class AudioDatabaseNameAttribute : StringArrayAttribute
{
}
