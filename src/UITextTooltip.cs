/*
 * A tooltip that shows a text string and moves its container to the given position.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITextTooltip : UIPopupWindow
{
	[Header ("UITextTooltip")]
	public TMP_Text text;
	public GameObject  container;
	
	public void SetData( string text, Vector3 position )
	{
		this.text.text = text;
		container.transform.position = position;
	}
}
