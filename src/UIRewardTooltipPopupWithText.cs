/*
 * Adds a caption to the reward tooltip: the text is set first, then the base SetData moves the
 * window and refills the gift list.
 */
using System.Collections.Generic;
using Products;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIRewardTooltipPopupWithText : UIRewardTooltipPopup
{
	[Space]
	public TMP_Text              text;
	public void SetData<T>( List<T> gifts, Vector3 position, string text ) where T : Product
	{
		this.text.text = text;
		SetData<T>( gifts, position );
	}
}
