/*
 * Contract for a piece's art: its sorting layer name, its order in that layer, and a timed colour
 * fade.
 */
using UnityEngine;

namespace Match3Engine.Core
{
	public abstract class ArtRootComponent : MonoBehaviour
	{
		public abstract string GetLayer();
		public abstract void SetLayer( string layer );
		public abstract int GetOrderLayer();
		public abstract void SetOrderLayer( int layer );
		public abstract void Fade( Color color, float duration, float delay );
	}
}
