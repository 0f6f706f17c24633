/*
 * Serializable pair of font asset references, one regular typeface and one italic typeface.
 */
using System;

namespace TMPro
{
    [Serializable]
    public struct TMP_FontWeights
    {
        public TMP_FontAsset regularTypeface;
        public TMP_FontAsset italicTypeface;
    }
}
