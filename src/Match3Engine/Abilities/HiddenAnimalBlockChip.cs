/*
 * A block chip that hides an animal and breaks over several hits. Its level counts the remaining
 * hits: level 1 means open and anything above 1 means hidden. Each nearby match or explosion
 * lowers the level, swaps the front sprite and notifies IHiddenAnimalBlockChipHandler listeners.
 * At level 0 it announces removal and plays a crush before destroying itself. Whether an animal is
 * inside is read from its abilities and is not stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Match3Engine.Core;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Extension;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

namespace Match3Engine.Abilities
{
    public class HiddenAnimalBlockChip : Chip
    {
        public const string HIDDEN_BLOCK_CHIP_SHAKE_ANIMATION = "HiddenAnimalBlockChipShake";
        public const string HIDDEN_BLOCK_CHIP_CRUSH_ANIMATION = "HiddenAnimalBlockChipCrush";

        [SerializeField]
        protected SpriteRenderer _frontSpriteRenderer;
        [SerializeField]
        protected Sprite[] _frontSprites;

        private int _level;

        public int Level => _level;

        /// <summary>
        /// True when an ability of type HiddenAnimalAbility, or a type derived from it, is found on
        /// the chip.
        /// </summary>
        public bool IsAnimalInside => GetAbilityWithDerived<Match3Engine.Abilities.HiddenAnimalAbility>();

        public virtual void Initialize(Match3Level.HiddenAnimalItem hA)
        {
            _level = hA.level;
            // Adds field height minus Y to the sprite order. With height 9 and Y 2 it adds 7, so
            // cells with a smaller Y draw above cells with a larger Y.
            _frontSpriteRenderer.sortingOrder += FieldAssistant.main.field.height - Y;
            FieldAssistant.main.CacheItem(this);
            SetFrontSprite();
            EventManager.Notify(delegate (IHiddenAnimalBlockChipHandler x)
            {
                x.OnInit(this);
            });
        }

        public bool IsOpen => _level == 1;

        public bool IsHide => _level > 1;

        protected override bool DoMatchNear(int nearId)
        {
            Attack();
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // Once-per-move gate. With MovesCount 10 and lastMovesCount 0, the first once-only
            // explosion sets lastMovesCount to 11, then to 10, and attacks. A second one at 10
            // passes neither test. After a move brings MovesCount to 9, the 9 < 10 test lets it
            // attack again.
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    Attack();
                }
                return true;
            }
            Attack();
            return true;
        }

        protected void Attack()
        {
            AudioAssistant.Shot("ChipCrush");
            // The level can reach 0 here. OnRemove goes out before CrushRoutine, so handlers run
            // while ParentRemove has not yet been called.
            _level--;
            EventManager.Notify(delegate (IHiddenAnimalBlockChipHandler x)
            {
                x.OnAttack(this);
            });
            SetFrontSprite();
            ParticleEffect item = ContentAssistant.main.GetItem<ParticleEffect>("JellyCrush1");
            item.transform.position = base.transform.position;
            // The particle draws one order above the front sprite.
            item.sortingOrder = _frontSpriteRenderer.sortingOrder + 1;
            if (_level == 0)
            {
                EventManager.Notify(delegate (IHiddenAnimalBlockChipHandler x)
                {
                    x.OnRemove(this);
                });
                StartCoroutine(CrushRoutine());
            }
        }

        public void Shake()
        {
            animController.Play(HIDDEN_BLOCK_CHIP_SHAKE_ANIMATION);
            ParticleEffect item = ContentAssistant.main.GetItem<ParticleEffect>("JellyCrush1");
            item.transform.position = base.transform.position;
            item.sortingOrder = _frontSpriteRenderer.sortingOrder + 1;
        }

        protected IEnumerator CrushRoutine()
        {
            // The destroying flag lets HiddenAnimalAbility refuse this chip as a move target. The
            // destroy event reads parentSlot, so it is sent ahead of ParentRemove.
            destroing = true;
            EventManager.Notify(delegate (IBlockDestroyEventHandler n)
            {
                n.OnBlockDestroy(parentSlot.slot);
            });
            ParentRemove();
            AudioAssistant.Shot("GrassCrush");
            // Waits for the crush animation length returned by PlayAnimation, then destroys the
            // object.
            yield return new WaitForSeconds(animController.PlayAnimation(HIDDEN_BLOCK_CHIP_CRUSH_ANIMATION, false));
            UnityEngine.Object.Destroy(base.gameObject);
        }

        protected virtual void SetFrontSprite()
        {
            // The sprite index is level minus one, clamped to the array. With three sprites, level
            // 5 uses index 2, and levels 1 and 0 both use index 0.
            _frontSpriteRenderer.sprite = _frontSprites[Mathf.Clamp(_level - 1, 0, _frontSprites.Length - 1)];
        }

        protected override void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
            base.OnDestroy();
        }
    }
}
