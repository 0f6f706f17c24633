using UnityEngine;

namespace Gifts
{
    /// <summary>
    /// One gift of a gift pack: how much it gives (Value), the UI prefab that shows it, and what
    /// giving it does, which each kind of gift says.
    /// </summary>
    public abstract class GiftNode : ScriptableObject
    {
        public int Value;

        [SerializeField] protected UIBaseGift prefab;

        public UIBaseGift GetPrefab()
        {
            return prefab;
        }

        public abstract void ApplyGift();
    }
}
