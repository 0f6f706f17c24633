/*
 * A `Flowerbed` variant that, once initialized, shifts its back, front and level sprite sorting
 * orders by an offset that grows for smaller slot Y, then caches itself on the field.
 */
using UnityEngine;

namespace Match3Engine
{
	public class SmallWell : Flowerbed
	{
		[SerializeField] private SpriteRenderer back;
		[SerializeField] private SpriteRenderer front;
		
		public override void Initialize()
		{
			base.Initialize();

			SetLayer();
            FieldAssistant.main.CacheItem(this);
        }
        
        private void SetLayer()
        {
            // Example: height 9, Y 2, front 5, back 3 gives (9-2)*(5-3)+(9-2) = 21.
            int tempSortOrderOffset = (FieldAssistant.main.field.height - slot.Y) * (front.sortingOrder - back.sortingOrder) + (FieldAssistant.main.field.height - slot.Y);
            front.sortingOrder += tempSortOrderOffset;
            back.sortingOrder += tempSortOrderOffset;
            for (int i = 0; i < levelSprites.Length; i++)
            {
                levelSprites[i].sortingOrder += tempSortOrderOffset;
            }
        }
    }
}
