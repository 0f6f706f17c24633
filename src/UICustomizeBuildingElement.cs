/*
 * One poolable icon for a building skin option. SetSkin stores the option, sets whether the button
 * accepts clicks, and loads the icon sprite from a sprite database asset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICustomizeBuildingElement : MonoBehaviour, IPoolableObject
{
	public Image mainSprite;

	public Button button;

	public bool activeLocked;

	[SerializeField]
	private GameObject _selectedBack;

	public BuildingSkinOption SkinOption { get; private set; }

	public virtual void SetSkin(BuildingSkinOption skinOption)
	{
		SkinOption = skinOption;
		// The button is disabled only for a locked skin while activeLocked is false; setting
		// activeLocked keeps locked skins clickable.
		button.interactable = !(!activeLocked && SkinOption.status == Shop.Status.locked);
		SpriteDataBase resourceAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<SpriteDataBase>("commonresources", "Customization", "CustomizationIcons", "asset", false);
		mainSprite.sprite = resourceAsset.GetAsset(SkinOption.UISprite);
	}

	public void SetActiveSkinIcon(bool isActive)
	{
		_selectedBack.SetActive(isActive);
	}

	/// <summary>
	/// Pool hooks with no work; pooled elements keep their last skin until SetSkin is called again.
	/// </summary>
	public void Reset()
	{
	}

	public void InitPool()
	{
	}
}
