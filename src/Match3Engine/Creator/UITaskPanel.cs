/*
 * Base for creator task panels; both hooks do nothing unless a subclass overrides them.
 */
using Match3Engine;
using UnityEngine;
using TMPro;

namespace Match3Engine.Creator
{
	public class UITaskPanel : MonoBehaviour
	{
		public virtual void SetFromField(Match3Level.FieldData data)
		{

		}
		public virtual void SetToField(Match3Level.FieldData data)
		{

		}
	}
}
