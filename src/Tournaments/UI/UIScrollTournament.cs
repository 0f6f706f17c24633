/*
 * An empty edit-mode UI component, one per object, requiring a RectTransform.
 */
using UnityEngine;

namespace Tournaments.UI
{
	[SelectionBase]
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(RectTransform))]
	public class UIScrollTournament : MonoBehaviour
	{
		
	}
}
