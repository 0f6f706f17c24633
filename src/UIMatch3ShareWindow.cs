/*
 * On opening, enables each share button according to the sharing settings and shows the window's
 * title and texture. Closing switches to the level-complete window.
 */
using TMPro;
using UnityEngine;

public class UIMatch3ShareWindow : UIShareWindow
{
	public TMP_Text titleText;
	public GameObject sharingButton;
	public GameObject sharingToFacebookButton;

	protected override void OnOpenWindow()
	{
		base.OnOpenWindow();
		GameSettings settings = MonoSingleton<GameController>.Instance.GameSettings;
		sharingButton.SetActive(settings.sharingSettings.enableShare);
		sharingToFacebookButton.SetActive(settings.sharingSettings.enableFBShare);
		titleText.text = title;
		// The sprite covers the whole texture, with a centred pivot at 100 pixels per unit.
		mainImage.sprite = Sprite.Create(texture,
			new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.one * 0.5f, 100.0f);
	}

	protected override void OnCloseWindow()
	{
		base.OnCloseWindow();
		SwitchWindow("LevelComplete");
	}
}
