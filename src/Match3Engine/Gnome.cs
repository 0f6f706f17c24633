/*
 * Represents a board object that covers a rectangle of cells from (startX, startY) to (endX,
 * endY), with both ends included. It adds itself to the FieldAssistant cache on Awake and removes
 * itself on destroy. Crush fires a Fire explosion into every covered slot and can also destroy the
 * object.
 */
using DG.Tweening;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class Gnome : Collectible
    {
        private SpriteRenderer sr;
        
        public int startX;
        public int startY;
        public int endX;
        public int endY;
        
        public int id;

        public int size;
        public int type;

        public Sprite[] sprites;

        void Awake()
        {
            sr = GetComponent<SpriteRenderer>();

            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize()
        {
            // The sprite is chosen by size, so size must be a valid index into sprites.
            sr.sprite = sprites[size];
        }

        /// <summary>
        /// Owns no chip, so it returns null.
        /// </summary>
        public override Chip GetChip()
        {
            return null;
        }

        public void Crush(bool destroy)
        {
            // Example: a gnome from (2,3) to (3,4) explodes four slots.
            for (int i = startX; i <= endX; i++)
            {
                for (int j = startY; j <= endY; j++)
                {
                    FieldAssistant.main.GetSlot(i, j).ProcessExplode(new ExplosionInfo(Explosion.Fire));
                }
            }
            if (destroy)
            {
                Destroy(gameObject);
            }
        }
        
        public bool CellInObject(int x, int y)
        {
            return x >= startX && x <= endX && y >= startY && y <= endY;
        }
    }
}
