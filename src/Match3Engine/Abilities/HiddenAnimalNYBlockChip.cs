/*
 * A block chip with a snow overlay one sorting order above the front sprite. The overlay is hidden
 * once the level drops to 1 or below.
 */
using UnityEngine;

namespace Match3Engine.Abilities
{
	public class HiddenAnimalNYBlockChip : HiddenAnimalBlockChip
	{
		[SerializeField]
		private SpriteRenderer _snowSprites;

		public override void Initialize(Match3Level.HiddenAnimalItem hA)
		{
			base.Initialize(hA);
			_snowSprites.sortingOrder = _frontSpriteRenderer.sortingOrder + 1;
		}

		protected override void SetFrontSprite()
		{
			base.SetFrontSprite();
			if (base.Level <= 1)
			{
				_snowSprites.gameObject.SetActive(false);
			}
		}
	}
}
