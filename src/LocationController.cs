/*
 * Builds a map of Building objects keyed by name from the main scene's buildings settings when
 * constructed, then advances their progress, craft stages and skins by name. Location assets load
 * through a LocationBundlesController. While they load, the action manager is paused and the scene
 * loading screen is shown. When loading completes, the buildings are linked to scene assets, every
 * current skin is forced, the screen is hidden and actions resume. Unknown building names make
 * GetBuildingByName return null, so the progress methods do nothing for them.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cutscene;
using BuildingSettingsSpace;
using Match3Engine;
using Match3Engine.Core;



public class LocationController
{
    public const string CONFIG_PATH = "buildings";

    private bool _inited;

    /// <summary>
    /// Keyed by BuildingData.name; ReadConfig reuses an existing entry for a repeated name, so each
    /// name maps to one Building.
    /// </summary>
    private Dictionary<string, Building> _buildings = new Dictionary<string, Building>();

	private LocationBundlesController _bundlesController;

	public BuildingsSettings settings;

	public LocationController()
	{
		Initialize();
		_bundlesController = new LocationBundlesController();
	}

	public Dictionary<string, Building> GetBuildings()
	{
		return _buildings;
	}

	public Building GetBuildingByName(string nameId)
	{
		if (_buildings.ContainsKey(nameId))
		{
			return _buildings[nameId];
		}

		return null;
	}

    public void ProgressBuilding(string buildingName, string skinName)
    {
        Building building = GetBuildingByName(buildingName);

        if (building != null)
        {
            building.StepProgress(skinName, BuildingTransitionType.Progress);
        }
    }

    public void ProgressCraftStage(string buildingName, string craftStageName)
    {
        Building building = GetBuildingByName(buildingName);

        if (building != null)
        {
            building.StepCraftStage(craftStageName);
        }
    }
    
	public void ProgressLastSkinBuilding(string buildingName)
	{
		Building building = GetBuildingByName(buildingName);

		if (building != null)
		{
			building.ChangeToLastSkin();
		}
	}

	public void Initialize()
	{
		this.ReadConfig(CONFIG_PATH);
	}

	/// <summary>
	/// Runs from OnAssetsLoad once assets are in the scene; skins are forced only after both link
	/// calls have run.
	/// </summary>
	public void LinkBuildings()
	{
		LocationAssetManager.Instance.LinkBuildings(_buildings);
		LocationAssetManager.Instance.LinkSkins(_buildings);

		UpdateSkins();
    }

	protected void UpdateSkins()
	{
		foreach (var building in _buildings)
		{
			building.Value.ForceUpdateGameObjectCurrentSkin(BuildingTransitionType.None);
		}
	}

	/// <summary>
	/// Only the first call starts a load, because _inited is set before loading; later calls just
	/// hide the loading screen.
	/// </summary>
	public void LoadLocationAssets()
	{
		if (_inited)
		{
			HideLoadingScreen();
			return;
		}

		_inited = true;
		
		ActionManager.Instance.Pause(true);

		_bundlesController.LoadAssetsToScene(OnAssetsStartLoad, OnAssetsLoad);
	}

	/// <summary>
	/// This overload does not check _inited, so every call starts a load for the given chapter.
	/// </summary>
	public void LoadLocationAssets(int chapter)
	{
		_inited = true;
		
		ActionManager.Instance.Pause(true);

		_bundlesController.LoadAssetsToScene(OnAssetsStartLoad, OnAssetsLoad, chapter);
    }

	public string GetLoadingProgressString()
	{
		return _bundlesController.GetProgressString();
	}

	public float GetLoadingProgressValue()
	{
		return _bundlesController.GetProgressValue();
	}

	public int GetBundlesTotalSize()
	{
		return _bundlesController.GetBundlesTotalSize();
	}

	private void UpdateBuildingByProgress()
	{
	}

	private void OnAssetsStartLoad()
	{
		ShowLoadingScreen();
	}

	/// <summary>
	/// The bool argument is not read; this is the only place that lifts the pause set when loading
	/// starts.
	/// </summary>
	private void OnAssetsLoad(bool value)
	{
		_inited = true;
		this.LinkBuildings();

		HideLoadingScreen();

		ActionManager.Instance.Pause(false);
	}
	
	private void ShowLoadingScreen()
	{
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log("SHOW LOADING SCREEN");
		}
		UISceneLoadingScreen window = MonoSingleton<UIMainController>.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
		if (window.IsWindowVisible() == false)
		{
			MonoSingleton<UIMainController>.Instance.GetWindow("SceneLoadingScreen").OpenWindow();
		}
		window.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Locations);
	}

	/// <summary>
	/// Closes the bundles loading screen when the scene screen is hidden; otherwise closes the
	/// scene screen and resets the Locations mode set by ShowLoadingScreen to Default.
	/// </summary>
	private void HideLoadingScreen()
	{
		UISceneLoadingScreen window = MonoSingleton<UIMainController>.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
		if (!window.IsWindowVisible())
		{
			MonoSingleton<UIMainController>.Instance.GetWindow("BundlesLoadingScreen").CloseWindow();
		}
		else
		{
			MonoSingleton<UIMainController>.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen").CloseWindow();
			window.ChangeLoadingMode(UISceneLoadingScreen.LoadingMode.Default);
		}
	}

    /// <summary>
    /// Settings come from SceneLoader.Instance.MainSceneSettings rather than from path; when they
    /// are missing, it returns false and leaves _buildings as it was.
    /// </summary>
    public bool ReadConfig(string path)
    {
        settings = SceneLoader.Instance.MainSceneSettings.BuildingsSettings;

        if (!settings)
        {
            Debug.Log("Problem loading BuildingsSettings");
            
			return false;
        }

        for (int i = 0; i < settings.building.Count; i++)
        {
            BuildingSettingsSpace.BuildingData data = settings.building[i];
            string name = data.name;
			
			Building building;
            
			// A repeated name reuses the same Building, so the later data is read over the earlier
			// entry.
			if (!_buildings.ContainsKey(name))
            {
                building = new Building();
                building.buildingName = name;
                _buildings.Add(name, building);
            }
			else
			{
                building = _buildings[name];
            }
			
			building.ReadFromBuildingData(data);
        }

        return true;
    }

}
