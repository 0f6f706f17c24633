/*
 * An asset of four sprite arrays indexed by colour: liquid, liquid top, bottle top and label.
 */
using UnityEngine;

namespace Match3Engine.Builder.Resource
{
    public class ColorBottleResource :ScriptableObject
    {
        [SerializeField] private Sprite[] liquid;
        [SerializeField] private Sprite[] liquidTop;
        [SerializeField] private Sprite[] bottleTop;
        [SerializeField] private Sprite[] bottleLabel;
    
        /// <summary>
        /// Each getter returns the sprite at the given colour index and throws if the index is
        /// outside that array.
        /// </summary>
        public Sprite GetLiquid(int color) { return liquid[color]; }
        public Sprite GetLiquidTop(int color) { return liquidTop[color]; }
        
        public Sprite GetBottleTop(int color) { return bottleTop[color]; }
        public Sprite GetLabel(int color) { return bottleLabel[color]; }
    }
}
