/*
 * Holds per-booster configuration as a Unity asset, one BoosterItem per BoosterType, and answers
 * lookups by type: the item itself, its first price, a third of that price, and its minimum
 * match-3 level. Each lookup scans the list and uses the first entry whose type matches. When no
 * entry matches, prices fall back to 9999 and the level to 0. BoosterItem keeps two parallel
 * lists, price and discount, which its editing methods grow and shrink together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable,CreateAssetMenu(menuName = "Settings/BoosterSettings")]
public class BoostersSettings : ScriptableObject
{
	public List<BoosterItem> boosterItems;
	public BoostersSettings()
	{
		boosterItems = new List<BoosterItem> ();
		// Seeds one item per enum value, so every type has an entry with empty price and discount
		// lists.
		foreach(var type in Enum.GetValues(typeof(BoosterType)))
		{
			boosterItems.Add (new BoosterItem ((BoosterType)type));
		}
	}
	public BoosterItem GetBoosterItem(BoosterType boosterType)
	{
		return boosterItems.Find (x => x.type == boosterType);
	}
	public int GetBoosterPrice(BoosterType type)
	{
		for (int i = 0; i < boosterItems.Count; i++)
		{
			if(boosterItems[i].type == type)
			{
				// Only the first price counts here; an item with an empty price list throws on
				// this access.
				return boosterItems [i].price [0];
			}
		}
		return 9999;
	}

	public int GetBoosterPriceSingle(BoosterType type)
	{
		for (int i = 0; i < boosterItems.Count; i++)
		{
			if (boosterItems [i].type == type)
			{
				// Returns a rounded third of the first price; for example, 100 / 3f = 33.33 gives
				// 33.
				return Mathf.RoundToInt (boosterItems [i].price [0] / 3f);
			}
		}
		return 9999;
	}
	public int GetBoosterMinMatch3Level(BoosterType type)
	{
		for (int i = 0; i < boosterItems.Count; i++)
		{
			if(boosterItems[i].type == type)
			{
				return boosterItems [i].minMatch3Level;
			}
		}
		return 0;
	}
	public bool IsNewBoosterUnlocked(int currentLevel,out BoosterType type)
	{
		for(int i = 0; i < boosterItems.Count; i++)
		{
			// Returns the first auto-reward booster whose minimum level equals currentLevel
			// exactly, so it reports a booster only on the level where it unlocks.
			if(boosterItems[i].autoReward && boosterItems[i].minMatch3Level == currentLevel)
			{
				type = boosterItems [i].type;
				return true;
			}
		}
		// Placeholder out value when nothing unlocks; callers must check the return value before
		// using it.
		type = BoosterType.Lightning;
		return false;
	}
}

[Serializable]
public class BoosterItem
{
	public AssetBundleGameObject prefabAsset;
	public BoosterType type;
	public int minMatch3Level;
	public bool autoReward; //auto reward
	public List<int> discount;
	public List<int> price;

	public BoosterItem (BoosterType boosterType)
	{
		discount = new List<int> ();
		price = new List<int> ();
		type = boosterType;
	}
	/// <summary>
	/// An index past the end reuses the last price; for example, prices [50, 90, 120] with index 5
	/// give 120.
	/// </summary>
	public int Price(int index)
	{
		if (index >= price.Count)
		{
			return price [price.Count - 1];
		}
		return price [index];
	}
	public int Length
	{
		get
		{
			return discount.Count;
		}
	}
	public void IncreaseCapacity()
	{
		discount.Add (0);
		price.Add (0);
	}
	public void RemoveAt (int index)
	{
		price.RemoveAt (index);
		discount.RemoveAt (index);
	}
	public void RemoveLast ()
	{
		// Length reads discount.Count, which has not changed yet after price shrinks, so both
		// lists drop the same index; this relies on price being removed first.
		price.RemoveAt (Length - 1);
		discount.RemoveAt (Length - 1);
	}
}
