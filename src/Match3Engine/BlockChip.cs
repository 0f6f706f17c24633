/*
 * A chip shell that can hold another chip inside a BlockContainer and breaks after a set number of
 * hits. SetPower fixes the hit count and the matching skin. An explosion or a match in a
 * neighbouring slot lowers the power by one, but only during play. At zero the block is collected
 * and SpawnContent runs: it destroys the block and puts the held chip into the slot, or raises the
 * block destroy event if the block was empty. The container's insert and extract events hide and
 * show the held chip.
 */
using System;
using Core.InputModule.Handlers;
using Match3Engine.Core;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Extension;
using UnityEngine;
using Match3Engine.Builder.Resource;
using Match3Engine.BlockImpl;

namespace Match3Engine
{
    public class BlockChip : Chip, IContainer<Chip>
    {
        [SerializeField] private SpriteRenderer _skinRenderer;
        [SerializeField] private SpriteRenderer _labelRenderer;
        [SerializeField] private SpriteListResource _skinResource;
        [SerializeField] private SpriteListResource _labelResource;
        [SerializeField] private BlockContainer _container;
        /// <summary>
        /// Remaining hits; the skin shown is the sprite at index _power - 1.
        /// </summary>
        private int _power;
        private int _eventCountBorn;

        public Chip Content => _container.Content;

        protected override void Awake()
        {            
            base.Awake();
            _container.OnInsertEvent += OnInsertContent;
            _container.OnExtractEvent += OnExtractContent;
            FieldAssistant.main.CacheItem(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _container.OnInsertEvent -= OnInsertContent;
            _container.OnExtractEvent -= OnExtractContent;
            FieldAssistant.main.RemoveCachedItem(this);
        }
        
        public void SetPower(int power)
        {
            // Clamped between 1 and the number of skins: power 5 with 4 sprites becomes 4, which
            // shows skin 3.
            _power = Mathf.Clamp(power, 1, _skinResource.sprites.Length);
            SetSkin(_power - 1);
        }
        
        public void Insert(Chip content)
        {
            _container.Insert(content);
        }
        public Chip Extract()
        {
            return _container.Extract();
        }
        
        public void SpawnContent()
        {          
            var extract = Extract();
            // The slot is read before DestroyChip, so the spawned chip or the event still targets
            // it.
            var targetSlot = parentSlot.slot;
            if (extract != null)
            {
                // DestroyChip also destroys this game object, so the held chip must already be
                // extracted, as it is above.
                DestroyChip();
                // The extracted chip takes the block's place in the same slot.
                targetSlot.SetChip(extract);
            }
            else
            {
                // With nothing inside, the block is destroyed and detached, and only the block
                // destroy event is raised.
                DestroyChip();
                ParentRemove();
                EventManager.Notify<IBlockDestroyEventHandler>(n => n.OnBlockDestroy(targetSlot));
            }
        }
        
        public override void DestroyChip(bool notify = true)
        {
            base.DestroyChip(notify);
            // Destroy runs after the base removal, so every path through DestroyChip removes the
            // object.
            Destroy(gameObject);
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }
        
        protected override bool DoExplode(ExplosionInfo info)
        {
            // Once-per-move guard: only the first once-only explosion in a move attacks, and later
            // ones in that move are ignored.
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
        
        protected override bool DoMatchNear(int nearId)
        {
            Attack();
            return true;
        }
        
        /// <summary>
        /// The held chip is hidden while inside the block and shown again on extraction.
        /// </summary>
        private void OnInsertContent(Chip content)
        {
            content.gameObject.SetActive(false);
        }
        
        private void OnExtractContent(Chip content)
        {
            content.gameObject.SetActive(true);
        }
        
        private void Attack()
        {            
            // Hits outside active play leave the block untouched.
            if (SessionAssistant.IsPlaying)
            {
                _eventCountBorn = SessionAssistant.EventCount;
                AudioAssistant.Shot("BlockCrush");
                // Decrements before testing: power 1 becomes 0 and breaks the block, while power 3
                // becomes 2 and shows skin 1.
                if (--_power <= 0)
                {
                    var logic = SessionAssistant.logic;
                    var data = new CollectItemData();
                    data.id = 27;
                    data.item = transform;
                    data.bornPos = transform.position;
                    data.prefabName = "BlockCollectEffect";
                    logic.Collect(data);
                    SpawnContent();
                }
                else
                {
                    animController.PlayAnimation("BlockCrush", false);
                    SetSkin(_power - 1);
                }                
                
                // The crush particle is spawned on every hit, whether or not the block breaks.
                string pref_path1 = "BlockCrush";
                SessionAssistant.main.Pool.Pop(pref_path1,
                    new Match3Engine.ObjectPool.AutoPushParticleEffect.Memento {position = transform.position, rotation = Quaternion.identity});
            }
        }
        
        private void SetSkin(int skin)
        {
            _skinRenderer.sprite = _skinResource.sprites[skin];
            SetRandomLabel(skin);
        }

        private void SetRandomLabel(int skin)
        {
            // Only skin index 3 (power 4) gets a random label; every other skin clears it.
            if (skin == 3)
            {
                // Random.Range with int bounds excludes the upper bound, so any label in the list
                // can be chosen.
                _labelRenderer.sprite = _labelResource.sprites[UnityEngine.Random.Range(0, _labelResource.sprites.Length)];
            }
            else
            {
                _labelRenderer.sprite = null;
            }
        }
    }
}
