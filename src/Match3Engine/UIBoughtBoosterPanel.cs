/*
 * Shows one icon per bought booster in a layout. Add clones the template at the end of the layout
 * and records it, and Remove takes an icon off the list and animates it away. IsReady tells
 * whether a booster is selected for a level whose booster step is nonzero.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Match3Engine;

namespace Match3Engine
{
	public class UIBoughtBoosterPanel : MonoBehaviour
	{
		[SerializeField]
		private UIBonusBomb templateBonusBomb;

		[SerializeField]
		private Transform layout;

		private List<UIBonusBomb> boosters = new List<UIBonusBomb>();

		public bool IsReady
		{
			get
			{
				// Returns false when there is no game controller or no loaded level balance, so
				// the property can be polled before either exists.
				if (!MonoSingleton<GameController>.HasInstance)
				{
					return false;
				}
				if (LevelLoadController.currLevelBalance == null)
				{
					return false;
				}
				return MonoSingleton<GameController>.Instance.IsAnyBoosterSelected() && LevelLoadController.currLevelBalance.boosterStep != 0;
			}
		}

		public void Add(BoosterType type)
		{
			UIBonusBomb bonusBomb = InstantiateExtension.InstantiateClone(this, templateBonusBomb, layout, Sibling.SetAsLastSibling);
			bonusBomb.BoosterType = type;
			boosters.Add(bonusBomb);
		}

		public void Remove(BoosterType type)
		{
			// Find takes the first icon of that type, so with duplicates each call removes one; an
			// unknown type changes nothing. The icon leaves the list at once but is destroyed only
			// after its 0.25 s shrink.
			UIBonusBomb bonusBomb = boosters.Find((UIBonusBomb x) => x.BoosterType == type);
			if (bonusBomb)
			{
				boosters.Remove(bonusBomb);
				OnBoosterRemoved(bonusBomb);
			}
		}

		private void OnBoosterRemoved(UIBonusBomb booster)
		{
			booster.transform.DOScale(0.1f, 0.25f).OnComplete(delegate
			{
				UnityEngine.Object.Destroy(booster.gameObject);
			});
		}
	}
}
