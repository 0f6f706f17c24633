/*
 * Shows a tooltip that lists reward products near a given position, reusing pooled
 * UITooltipProduct items. CreateWindow must run before SetData, because it builds the pool from
 * the hidden template inside container. Each SetData call returns every item shown by the last
 * call to the pool, then pops one item per gift and pairs it with an icon prefab chosen by
 * GiftPrefab.
 */
using System.Collections.Generic;
using System.Linq;
using Products;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIRewardTooltipPopup : UIPopupWindow
{
	[Header ("UIRewardTooltipPopup")]
	[SerializeField] private GameObjectArraySO    prefabs;
	[SerializeField] private UITooltipProduct     giftTemplate;
	[SerializeField] private Transform            container;
	[SerializeField] private Transform            window_base;
	
	private ObjectsPool<UITooltipProduct>    uiGiftsPool;
	private List<UITooltipProduct>           activeUiGifts = new List<UITooltipProduct>();

	public void SetData<T>( List<T> gifts, Vector3 position ) where T : Product
	{
		// Walking backwards, each item is pushed back and hidden before the list is cleared, so a
		// second call never leaves stale items visible.
		for ( int i = activeUiGifts.Count() - 1; i >= 0; i-- )
		{
			uiGiftsPool.Push    ( activeUiGifts[i] );
			activeUiGifts[i].gameObject.SetActive( false );
		}
		activeUiGifts.Clear();

		window_base.position = position;
		for ( int i = 0; i < gifts.Count; i++ )
		{
			UITooltipProduct gift = uiGiftsPool.Pop();
			activeUiGifts.Add( gift );
			
			gift.SetOrigin       ( gifts[i], GiftPrefab( gifts[i] ) );
			// An item stays in activeUiGifts even when it is hidden here, so the next call still
			// returns it to the pool.
			gift.gameObject.SetActive( gift.IsAvailable() );
		}
	}

	protected override void CreateWindow()
	{
		uiGiftsPool = new ObjectsPool<UITooltipProduct>( giftTemplate, container );
		giftTemplate.gameObject.SetActive( false );
		base.CreateWindow();
	}

	public GameObject GiftPrefab( Product giftNode )
	{
		// The first prefab whose name occurs inside the source id wins, e.g. id "gems_pack"
		// matches a prefab named "gems"; otherwise the source art is used, and then the first
		// array entry.
		GameObject prefab = prefabs.array.FirstOrDefault( x => giftNode.Source.Id.Contains(x.name) );
		if ( prefab == null )
		{
			prefab = giftNode.Source.GetArt();
		}
		
		if ( prefab == null )
		{
			prefab = prefabs.array[0];
		}
		
		return prefab;
	}
}
