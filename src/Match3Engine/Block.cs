/*
 * An obstacle laid over a slot that freezes the chip beneath it until it has been crushed level
 * times. Initialize saves the slot's gravity and the chip's four lock flags, then locks the chip,
 * hides its art and stops gravity. TryCrush lowers level by one per hit, and at zero it restores
 * exactly those saved values, reports a collect with id 27 and destroys itself. The explosion and
 * match entry points decide whether a hit counts before they call TryCrush.
 */
using UnityEngine;
using Core.InputModule.Handlers;
using Match3Engine.ObjectPool;
using Match3Engine.Memento;
using static Match3Engine.Core.Ability.Interact;

namespace Match3Engine
{
    public class Block : Immovable
    {
        public Slot slot;

        public Color[] colors;

        public Sprite[] sprites;

        protected SpriteRenderer sr;

        public bool Destroying { get; protected set; }

        protected int eventCountBorn;

        protected bool _defChipLockSwap;
        protected bool _defChipLockMatch;
        protected bool _defChipLockGravity;
        protected bool _defChipLockReplace;
        protected bool _defSlotGravity;

        protected int lastMovesCount;

        public int level = 1;

        public int color = -1;

        private void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }

        public override void Initialize()
        {
            eventCountBorn = SessionAssistant.EventCount;

            sr = GetComponent<SpriteRenderer>();

            // The defaults are read before they are overwritten; if these steps were swapped, the
            // final restore would put back the locked values.
            _defSlotGravity = slot.gravity;

            slot.gravity = false;

            Chip chip = slot.GetChip();
            if(chip)
            {
                _defChipLockMatch = chip.LockMatch;
                _defChipLockSwap = chip.LockSwap;
                _defChipLockGravity = chip.LockGravity;
                _defChipLockReplace = chip.LockReplace;

                chip.LockSwap = true;
                chip.LockMatch = true;
                chip.LockGravity = true;
                chip.LockReplace = true;

                chip.artRoot.SetActive(false);
            }

            // A negative or out-of-range colour leaves the renderer's colour as it is.
            if (color >= 0 && colors.Length > color)
            {
                sr.color = colors[color];
            }

            // The level picks the sprite: level 5 with 3 sprites clamps to 3 and shows sprites[2].
            int i = Mathf.Clamp(level, 0, sprites.Length);
            sr.sprite = sprites[i - 1];
        }

        public virtual bool ProcessMatchIn()
        {
            return true;
        }

        public virtual bool ProcessExplodeIn(ExplosionInfo info)
        {
            // Starting a new move sets lastMovesCount one above MovesCount, which lets exactly one
            // isOnce explosion through before it is pulled back down. Non-once explosions always
            // crush.
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }

            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    TryCrush();
                }

                return true;
            }
            else
            {
                TryCrush();
            }

            return true;
        }

        public virtual bool ProcessMatchNear(int nearId)
        {
            // Colour -1 accepts a match of any id. Otherwise only a matching id crushes the block,
            // and any other id returns false with no crush.
            if (color != -1 && nearId != color)
            {
                return false;
            }

            TryCrush();

            return true;
        }

        public virtual void TryCrush()
        {
            // At most one crush is allowed per event count. Because Initialize stored the count
            // current at creation, nothing in that same event can crush a newly placed block.
            if (eventCountBorn == SessionAssistant.EventCount)
            {
                return;
            }
            eventCountBorn = SessionAssistant.EventCount;

            ObjectPool.PoolManager pool = SessionAssistant.main.Pool;
            string id = "BlockCrush";
            AutoPushParticleEffect.Memento data = new AutoPushParticleEffect.Memento();
            data.position = transform.position;
            data.rotation = Quaternion.identity;
            pool.Pop(id, data);

            AudioAssistant.Shot("BlockCrush");

            level--;

            // Removal happens only at exactly zero; each crush lowers level by one.
            if (level == 0)
            {
                slot.gravity = _defSlotGravity;

                Chip chip = slot.GetChip();
                if (chip)
                {
                    chip.LockSwap = _defChipLockSwap;
                    chip.LockMatch = _defChipLockMatch;
                    chip.LockGravity = _defChipLockGravity;
                    chip.LockReplace = _defChipLockReplace;

                    chip.artRoot.SetActive(true);
                }

                LevelLogic logic = SessionAssistant.logic;
                CollectItemData collectItemData = new CollectItemData();
                collectItemData.id = 27;
                collectItemData.item = transform;
                collectItemData.bornPos = transform.position;
                collectItemData.prefabName = "BlockCollectEffect";
                logic.Collect(collectItemData);

                Destroy(gameObject);

                return;
            }
            
            GetComponent<Animation>().Play("BlockCrush");

            // A hit from 3 to 2 shows sprites[1]; a level beyond the sprite list keeps the current
            // sprite.
            int index = level - 1;
            if (index >= 0 && index < sprites.Length)
            {
                sr.sprite = sprites[level - 1];
            }
        }
    }
}
