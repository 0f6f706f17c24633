/*
 * An asset holding one inspector-filled sprite array; several builder resources derive from it.
 */
using UnityEngine;

namespace Match3Engine.Builder.Resource
{
    [CreateAssetMenu(menuName = "Match3/Builder/SpriteListResource")]
    public class SpriteListResource : ScriptableObject
    {
        public Sprite[] sprites;
    }
}
