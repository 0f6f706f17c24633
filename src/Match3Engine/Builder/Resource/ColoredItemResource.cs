/*
 * An asset holding a sprite list read by plain index; an id outside the list throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.Builder.Resource
{
	[CreateAssetMenu(menuName = "Match3/Builder/ColoredItemResource")]
	public class ColoredItemResource : ScriptableObject
	{
		[SerializeField] protected List<Sprite> m_Sprites;

		public Sprite GetSpriteByID(int id)
		{
			return m_Sprites[id];
		}
	}
}
