/*
 * Saves and restores buildings and their purchased skins. Update snapshots every building that is
 * customizeable or flagged ForceSave, recording its name, state, current skin and the names of
 * purchased skins. Apply finds each saved building by name, marks its saved skins unlocked and
 * purchased, then sets the initial state and current skin.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class BuildingData : BaseData
{
	[System.Serializable]
	public class SBuilding
	{
		public string Name;
		public string CurrentSkin;
		public Building.State State;
		public List<string> Skins;
	}

	public List<SBuilding> buildings = new List<SBuilding>();

	public BuildingData()
	{
	}

	public override void Update()
	{
		base.Update();
		var gameControllerBuildings = MonoSingleton<GameController>.Instance.Locations.GetBuildings();
		// A null or empty building collection returns before Clear, so the previous snapshot is
		// kept rather than wiped.
		if (gameControllerBuildings == null)
		{
			return;
		}
		
		if (gameControllerBuildings.Count == 0)
			return;
		buildings.Clear();

		foreach (var building in gameControllerBuildings)
		{
			var b = building.Value;
			// A building saved only through ForceSave keeps whatever state it currently has, not
			// just Customizeable.
			if (b.CurrentState != Building.State.Customizeable && !b.ForceSave)
				continue;
			var sBuilding = new SBuilding();
			sBuilding.Name = b.buildingName;
			sBuilding.State = b.CurrentState;
			sBuilding.CurrentSkin = b.CurrentSkin;
			sBuilding.Skins = new List<string>();
			foreach (var skinOption in b.SkinOptions)
			{
				var skinData = skinOption.Value;
				if (skinData.Purchased)
					sBuilding.Skins.Add(skinData.Name);
			}

			buildings.Add(sBuilding);
		}
	}

	public override void Apply()
	{
		var gameControllerBuildings = MonoSingleton<GameController>.Instance.Locations.GetBuildings();
		foreach (var sBuilding in buildings)
		{
			var building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(sBuilding.Name);
			// Saved names that no longer match a building are skipped.
			if (building == null)
				continue;

			// Empty skin names and skins the building no longer offers are ignored.
			foreach (var skin in sBuilding.Skins)
			{
				if (string.IsNullOrEmpty(skin))
					continue;
				if (building.SkinOptions.ContainsKey(skin))
				{
					building.SkinOptions[skin].status = Shop.Status.unlocked;
					building.SkinOptions[skin].Purchased = true;
				}
			}

			// Runs after the skin options are marked purchased, so the saved current skin is
			// already owned when it is set.
			building.SetInitialState(sBuilding.State);
			building.SetInitialSkin(sBuilding.CurrentSkin);
		}
	}
}
