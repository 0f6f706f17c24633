/*
 * Base view for a reward product. Setting Origin stores the product and, when asset references are
 * assigned, loads their assets. Subclasses override Origin to also fill their text.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public abstract class UIBaseProduct : MonoBehaviour
{
	public string endPointId;

	public bool duplicate;

	public TMP_Text text;

	[SerializeField]
	protected Products.BaseProduct origin;

	[SerializeField]
	protected UIAssetReferences assetReferences;

	public CanvasGroup canvasGroup;

	public virtual Products.BaseProduct Origin
	{
		get
		{
			return this.origin;
		}
		set
		{
			this.origin = value;
			if (this.assetReferences != null)
			{
				this.assetReferences.LoadAssets();
			}
		}
	}
}
