/*
 * Makes a coloured box chip that can hold one other chip inside a BlockContainer, keeping that
 * chip hidden while stored. Explosions (gated to one isOnce hit per move) and nearby matches of
 * the box's own colour call Attack, and each hit lowers the power and swaps to a lower skin. When
 * power runs out, the box reports a collection to the level logic. It then places its stored chip
 * into its own slot, or, if it is empty, removes itself and notifies block-destroy handlers about
 * that slot.
 */
namespace Match3Engine
{
    using Builder.Resource;
    using Core;
    using static Core.Ability.Interact;
    using BlockImpl;
    using Core.EventSystem;
    using global::Core.InputModule.Handlers;
    using Extension;
    using ObjectPool;
    using UnityEngine;

    public class ColorBox : Chip, IContainer<Chip>
    {
        [SerializeField] 
        private SpriteRenderer _mainRenderer;
        
        [SerializeField] 
        private SpriteRenderer _topRenderer;
        
        [SerializeField]
        private SpriteListResource _skinResource;
        
        [SerializeField]
        private SpriteListResource _skinTopResource;

        [SerializeField]
        private Material[] skinMaterials;
        
        [SerializeField]
        private BlockContainer _container;

        /// <summary>
        /// The remaining hits from 1 to _MaxPower; the skin index is _power - 1.
        /// </summary>
        private int _power;
        private int _eventCountBorn;

        private int _targetColor;
        
        /// <summary>
        /// Four power levels give skin indices 0 to 3, so both sprite lists need at least four
        /// sprites.
        /// </summary>
        private const int _MaxPower = 4;

        /// <summary>
        /// Reads the stored chip without taking it out, so the box still holds it afterwards.
        /// </summary>
        public Chip Content
        {
            get { return 
                
                
                _container.Content; }
        }

        protected override void Awake()
        {
            base.Awake();

            // These handlers are added here and removed in OnDestroy; the two lists must stay
            // paired, or a destroyed box would keep reacting to container events.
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

        public void Init(int targetColor, int power)
        {
            // _targetColor is set before SetPower because SetPower calls SetSkin, which reads it
            // to choose the material.
            _targetColor = targetColor;
            SetPower(power);
        }

        public void SetPower(int power)
        {
            // Out-of-range power is clamped rather than rejected, so Init(c, 0) gives power 1 and
            // skin 0, and Init(c, 9) gives power 4 and skin 3.
            _power = Mathf.Clamp(power, 1, _MaxPower);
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
            // Extract raises OnExtractContent, which makes the stored chip active again before it
            // goes into the slot.
            Chip chip = Extract();
            Slot slot = parentSlot.slot;
            
            if (chip != null)
            {
                // slot is captured before DestroyChip so the content can still be placed after the
                // box detaches.
                DestroyChip(true);
                slot.SetChip(chip);
            }
            else
            {
                // An empty box detaches from its parent as well, and the notification still uses
                // the slot captured above.
                DestroyChip();
                ParentRemove();

                EventManager.Notify<IBlockDestroyEventHandler>(n => n.OnBlockDestroy(slot));
            }
        }

        /// <summary>
        /// The base teardown runs first, and then the box's own GameObject is destroyed as well.
        /// </summary>
        public override void DestroyChip(bool notify = true)
        {
            base.DestroyChip(notify);
            
            Destroy(gameObject);
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // The first isOnce explosion in a new move hits the box once; later ones in that move
            // are absorbed and still return true.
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
            else
            {
                Attack();
                return true;
            }
        }

        protected override bool DoMatchNear(int nearId)
        {
            // Only matches of the box's own colour damage it.
            if (nearId == _targetColor)
            {
                Attack();
                return true;
            }

            return false;
        }

        private void OnInsertContent(Chip content)
        {
            // Content stays inactive while inside the box and is turned back on when extracted.
            content.gameObject.SetActive(false);
        }
        
        private void OnExtractContent(Chip content)
        {
            content.gameObject.SetActive(true);
        }

        private void Attack()
        {
            // Hits that arrive outside active play change neither the power nor the skin, and they
            // play no effects.
            if (!SessionAssistant.IsPlaying)
            {
                return;
            }
            
            _eventCountBorn = SessionAssistant.EventCount;
            AudioAssistant.Shot("BlockCrush");

            // The last hit collects the box and spawns its content; earlier hits only step the
            // skin down.
            if (--_power <= 0)
            {
                LevelLogic exemplar = SessionAssistant.logic;

                var info = new CollectItemData
                {
                    id = 1038,
                    item = transform,
                    bornPos = transform.position,
                    prefabName = "ColorBoxCollectEffect_"
                };

                exemplar.Collect(info);
                
                SpawnContent();
            }
            else
            {
                animController.PlayAnimation("BlockCrush");
                // With power 3, one hit leaves power 2 and shows skin 1, and the next hit leaves
                // power 1 and shows skin 0.
                SetSkin(_power - 1);
            }
            
            // The crush particles appear at the box's position on every hit that counts, including
            // the final one that collects it.
            SessionAssistant.main.Pool.Pop(
                "BlockCrush", new AutoPushParticleEffect.Memento
                {
                    position = transform.position,
                    rotation = Quaternion.identity
                }
            );
        }

        private void SetSkin(int skin)
        {
            // The colour is clamped to 0–6 to index skinMaterials, which therefore needs at least
            // 7 entries.
            int i = Mathf.Clamp(_targetColor, 0, 6);
            _mainRenderer.material = skinMaterials[i];
            _mainRenderer.sprite = _skinResource.sprites[skin];
            
            _topRenderer.sprite = _skinTopResource.sprites[skin];
        }
    }
}
