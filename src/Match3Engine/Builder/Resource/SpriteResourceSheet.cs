/*
 * A serializable pairing of a SpriteDirection with a sprite array indexed by colour.
 */
using UnityEngine;

namespace Match3Engine.Builder.Resource
{
    [System.Serializable]
    [UnityEngine.CreateAssetMenu(menuName = "Match3/Builder/SpriteResourceSheet")]   
    public class SpriteResourceSheet
    {
        [SerializeField] SpriteDirection direction;
        [SerializeField] Sprite[] sprites;
        
        public  SpriteDirection GetDirection()
        {
            return direction;
        }
        
        /// <summary>
        /// Returns the sprite at the colour index and throws if the colour is outside the array.
        /// </summary>
        public Sprite GetSprite(int color)
        {
            return sprites[color];
        }
    }
}
