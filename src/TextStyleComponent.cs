using TMPro;
using UnityEngine;

/// <summary>
/// Applies a text style to the TextMesh Pro text on this object. The style is the textStyle
/// asset, or the style named styleName in the style folder of the "ui_main" bundle.
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class TextStyleComponent : MonoBehaviour
{
	public TextStyleBase textStyle;

	public string styleName;

	public void ApplyStyle()
	{
		if (textStyle == null && !string.IsNullOrEmpty(styleName) && MonoSingleton<AssetBundlesLoader>.HasInstance)
		{
			textStyle = MonoSingleton<AssetBundlesLoader>.Instance.GetTextStyle(GetStyleFolder(), styleName);
		}
		TMP_Text text = GetComponent<TMP_Text>();
		if (textStyle != null && text != null)
		{
			textStyle.ApplyStyle(text);
		}
	}

	/// <summary>
	/// Folder of the style assets inside the bundle's UI folder.
	/// </summary>
	protected virtual string GetStyleFolder()
	{
		return "TextStyles";
	}
}
