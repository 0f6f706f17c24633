/// <summary>
/// Story photo record whose sprite name is its Id, plus unlock flag and text key.
/// </summary>
public class StoryPhoto
{
	public string Id { get; set; }

	public bool Unlocked { get; set; }

	public string TextKey { get; set; }

	public string SpriteName => Id;
}
