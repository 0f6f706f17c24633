/*
 * Models a layer under a slot that loses one level per hit and is collected when its last level
 * goes. It takes a hit through ProcessExplodeIn, or, as a registered event handler, when the chip
 * in its own slot is destroyed. Registration happens in Initialize and is undone in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class Jelly : Immovable, IJellyEventHandler
    { 
        public Slot slot;
        public int level = 1;
        public Sprite[] sprites;
        protected SpriteRenderer sr;
        protected int lastMovesCount = 100000;


        private void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            EventManager.RemoveHandler(this);
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void Initialize()
        {
            // The sprite is set only when level - 1 is below the array's length.
            if (level-1<sprites.Length)
            {
                sr.sprite = sprites[level - 1];
            }
            EventManager.AddHandler(this);
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }

        public virtual bool ProcessExplodeIn(ExplosionInfo info)
        {
            // If the stored count is behind the current move count, it is reset to one above it,
            // so the isOnce check below passes. Example: stored 10 and current 12 gives 13, so 12
            // < 13 crushes and stores 12. A second isOnce hit at 12 is then skipped.
            if (lastMovesCount < SessionAssistant.MovesCount) lastMovesCount = SessionAssistant.MovesCount + 1;

            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    StartCoroutine(JellyCrush());
                }
                return true;
            }

            StartCoroutine(JellyCrush());
            return true;
        }
        protected virtual IEnumerator JellyCrush()
        {
            // Level is set to 0 before the fade wait, so any hits during the fade stop here.
            if (level <= 0) yield break;
            
            // Level 1 uses the JellyCrush effect, and higher levels use JellyCrush1.
            var o = ContentAssistant.main.GetItem(level != 1 ? "JellyCrush1" : "JellyCrush");
            o.transform.position = transform.position;
            AudioAssistant.Shot("GrassCrush");
            if (level == 1)
            {
                level--;
                var anim = GetComponent<Animation>();
                anim.Play("GrassFadeOut");
                var wait = new WaitWhile(() => anim.isPlaying);
                yield return wait;
                // Collected with id 18 once the fade animation finishes.
                SessionAssistant.logic.Collect(new CollectItemData()
                {
                    id = 18,
                    item = transform,
                    simple = true,
                });
                Destroy(gameObject);
            }
            else
            {
                level--;
                // Shows the sprite for the new level; for example, level 2 drops to 1 and shows
                // sprites[0].
                sr.sprite = sprites[level-1];
            }
        }
        
        public virtual void OnChipDestroy(Slot targetSlot)
        {
            if (targetSlot == slot)
            {
                StartCoroutine(JellyCrush());
            }
        }
    }
}
