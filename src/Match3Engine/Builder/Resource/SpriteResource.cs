/*
 * A serializable pairing of one sprite with a SpriteDirection, exposed through two getters, for
 * use as an inspector field.
 */
using System;
using UnityEngine;

namespace Match3Engine.Builder.Resource
{
    [Serializable]
    public class SpriteResource
    {
        [SerializeField] SpriteDirection direction;
        [SerializeField] Sprite sprite;
        
        public SpriteDirection GetDirection()
        {
            return direction;
        }
        
        public Sprite GetSprite()
        {
            return sprite;
        }
    }
}
