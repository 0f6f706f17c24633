/// <summary>
/// Settings for a text input popup: prompt text, character limit and starting value.
/// </summary>
public class UserInputPopupParameters
{
	public string Text { get; set; }

	public int CharacterLimit { get; set; }

	public string InitialValue { get; set; }
}
