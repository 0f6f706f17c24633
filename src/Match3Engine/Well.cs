/*
 * Block with a crush counter. Every successful TryCrush lowers level by one and shows one level
 * sprite per remaining level. At zero, the chip slots are revealed, BoostManager converts chips
 * around the well, and after 0.8 seconds Restore refills level to 3. The well turns gravity off
 * for its slot.
 */
using DG.Tweening;
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class Well : Block
    {
        public Sprite[] chipSprites;
        public Transform[] chipSlots;
        public SpriteRenderer[] levelSprites;

        #region MonoBehaviour

        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Every chip slot shows the first inherited sprite but starts hidden, and all level
        /// sprites start off.
        /// </summary>
        public override void Initialize()
        {
            slot.gravity = false;

            eventCountBorn = SessionAssistant.EventCount;

            foreach (Transform transform in chipSlots)
            {
                transform.GetComponent<SpriteRenderer>().sprite = sprites[0];
                transform.gameObject.active = false;
            }

            for (int i = 0; i < levelSprites.Length; i++)
            {
                levelSprites[i].enabled = false;
            }
        }


        /// <summary>
        /// eventCountBorn is refreshed on every call, even when level is already 0 and nothing else
        /// happens.
        /// </summary>
        public override void TryCrush()
        {
            eventCountBorn = SessionAssistant.EventCount;

            if (level <= 0)
                return;

            var item = ContentAssistant.main.GetItem("RopeCrush", transform.position);
            AudioAssistant.Shot("RopeCrush");
            level--;

            // The chip slots are switched on but tinted clear; Restore makes them white 0.8
            // seconds later.
            if (level <= 0)
            {
                level = 0;
                
                foreach (Transform transform in chipSlots)
                {
                    transform.gameObject.active = true;
                    transform.GetComponent<SpriteRenderer>().color = Color.clear;
                }

                for (int i = 0; i < levelSprites.Length; i++)
                {
                    levelSprites[i].enabled = false;
                }
                
                Debug.Log(chipSlots.Length);
                // Passes the chip slot transforms, the well's grid position, its id and the value
                // 5 to BoostManager.
                BoostManager.ApplyChipConvertWell(chipSlots,slot.x,slot.y,id,5);
                
                InvokeHelper.Invoke(Restore, 0.8f, false);
                
                return;
            }
            

            // Shows the first level sprites. For example, level 2 keeps indices 0 and 1 on and
            // turns index 2 off, because 2 > 2 - 1.
            for (int i = 0; i < levelSprites.Length; i++)
            {
                if (i > level - 1)
                {
                    levelSprites[i].enabled = false;
                } else 
                {
                    levelSprites[i].enabled = true;
                }
            }
        }

        /// <summary>
        /// Fixes level at 3 whatever it started at, and shows every level sprite regardless of how
        /// many exist. Protected virtual so subclasses can change the refill.
        /// </summary>
        protected virtual void Restore()
        {
            level = 3;
        
            foreach (SpriteRenderer levelSprite in levelSprites)
            {
                levelSprite.enabled = true;
            }
        
            foreach (Transform chipSlot in chipSlots)
            {
                chipSlot.GetComponent<SpriteRenderer>().color = Color.white;
            }
        }

        #endregion
    }
}
