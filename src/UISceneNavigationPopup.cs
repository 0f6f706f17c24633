/*
 * Builds the list of scene navigation items: the main scene, plus each configured scene that
 * StorageController reports as present. Init runs from Start and again on every OpenWindow.
 * CreateSceneItem skips any scene whose realSceneName is already in createdItems, so repeated Init
 * calls add only scenes that became available since. Closing the window shows the bottom elements
 * of the "GameUI" window again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UISceneNavigationPopup : UIPopupWindow
{
	public GameObject  sceneItemParent;
	public GameObject  comingSoonItem;

	public SceneNavigationItemSO           mainSceneData;
	public SceneNavigationItemSO[] scenesData;

	private List<SceneNavigationItem> createdItems = new List<SceneNavigationItem>();
	

	private void Start()
	{
		Init();
	}

	public void Init()
	{
		CreateSceneItem( mainSceneData );
		for (int i = 0; i < scenesData.Length; i++)
		{
			var exists = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.data.scenesData.HasScene(scenesData[i].realSceneName);
			if (exists)
			{
				CreateSceneItem( scenesData[i] );	
			}
		}
		
		// The coming-soon placeholder depends on the configured count, not on how many items were
		// created: with two or more scenesData entries it is hidden, otherwise it is shown and
		// moved last so it follows the items.
		if ( scenesData.Length > 1 )
			comingSoonItem.gameObject.SetActive(false);
		else
		{
			comingSoonItem.gameObject.SetActive(true);
			comingSoonItem.transform.SetAsLastSibling();
		}
		
		// Turning the parent off and on again re-runs OnDisable and OnEnable on it and its
		// children, so their components refresh after new items are added.
		sceneItemParent.gameObject.SetActive(false);
		sceneItemParent.gameObject.SetActive(true);
	}

	private void CreateSceneItem( SceneNavigationItemSO data )
	{
		bool isAlreadyCreated = createdItems.Any( x => x.realSceneName.Equals(data.realSceneName) );
		if ( isAlreadyCreated ) return;
		
		GameObject  obj     = Instantiate( data.prefab );
		obj.transform.SetParent( sceneItemParent.transform );
		
		SceneNavigationItem   item    = obj.GetComponent<SceneNavigationItem>();
		item.Init( data );
		// SetParent keeps the world transform by default, which can leave a non-unit local scale,
		// so the scale is reset afterwards.
		obj.transform.localScale = Vector3.one;
		createdItems.Add( item );
	}

	public override void CloseWindow()
	{
		UIGameWindow myTown  = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
		myTown.ShowBottomElements();
		base.CloseWindow();
	}

	public override void OpenWindow()
	{
		Init();
		for (int i = 0; i < createdItems.Count; i++)
		{
			createdItems[i].UpdateElements();
		}

		base.OpenWindow();
	}
}
