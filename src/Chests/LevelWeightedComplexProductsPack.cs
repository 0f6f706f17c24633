/*
 * Serializable pairing of a level number with a products pack.
 */
using UnityEngine;

namespace Chests
{
	[System.Serializable]
	public class LevelWeightedComplexProductsPack
	{
		public int level;
		public Products.ProductsPack pack;
	}
}
