/*
 * A sprite layer whose fill level, direction and flip are passed as float properties to its
 * renderer's material. Reading Renderer.material gives each renderer its own material instance, so
 * each bottle's fill is independent.
 */
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder {
    public class Liquid : SpriteComponent {
        private readonly string _filledParamName = "_Filled";
        private readonly string _directionParamName = "_Direction";
        private readonly string _flipParamName = "_Flip";
        public void SetFilled(float value) {
            spriteRenderer.material.SetFloat(_filledParamName, value);
        }
        
        /// <summary>
        /// Values outside 0 to 1 are ignored. A MoveDirection argument has no implicit conversion
        /// to float, so such calls reach SpriteComponent.SetDirection instead.
        /// </summary>
        public void SetDirection(float value) {
            if(0 <= value && value <= 1) {
                spriteRenderer.material.SetFloat(_directionParamName, value);
            }
        }

        public void SetFlip(bool value) {
            if (value) {
                spriteRenderer.material.SetFloat(_flipParamName, 1f);
            }
            else {
                spriteRenderer.material.SetFloat(_flipParamName, 0f);
            }
        }
    }
}
