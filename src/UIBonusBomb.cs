/*
 * Shows the bomb prefab for a booster in the layout. Setting BoosterType looks up the booster in
 * GameController's settings and, when it has a named prefab asset, instantiates that prefab under
 * layout at local origin with unit scale, stored as icon.
 */
using UnityEngine;
using Match3Engine;

public class UIBonusBomb : MonoBehaviour
{
	public Transform layout;
	public Transform icon;
	private BoosterType boosterType;

	public BoosterType BoosterType { get => boosterType; set { boosterType = value; OnBoosterTypeSet(); } }

	void OnBoosterTypeSet()
	{
        var item = MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterItem(boosterType);

        if (item != null && !string.IsNullOrEmpty(item.prefabAsset.name))
        {
			GameObject bomb = item.prefabAsset.GetSource();
			if (bomb)
			{
				icon = Instantiate(bomb.transform, layout);
				icon.localScale = Vector3.one;
				icon.localPosition = Vector3.zero;
			}
		}
	}
}
