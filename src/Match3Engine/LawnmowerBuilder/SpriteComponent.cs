/*
 * Wraps a SpriteRenderer so builder parts can set their sprite and mirror it by move direction.
 */
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder {
    public class SpriteComponent : MonoBehaviour {
        [SerializeField] protected SpriteRenderer spriteRenderer;

        public virtual void SetSprite(Sprite sprite) {
            spriteRenderer.sprite = sprite;
        }
        
        /// <summary>
        /// Right flips horizontally and Up flips vertically, which turns the stored Left and Down
        /// art around. Left and Down stay unflipped.
        /// </summary>
        public virtual void SetDirection(MoveDirection direction) {
            spriteRenderer.flipX = direction == MoveDirection.Right;
            spriteRenderer.flipY = direction == MoveDirection.Up;
        }
    }
}
