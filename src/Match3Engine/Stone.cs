/*
 * A block that loses one level per crush, with pooled particles and a sound. At zero it re-enables
 * gravity on its slot, asks level logic to collect it, and destroys itself at once or after a
 * fade. It then notifies `IBlockDestroyEventHandler` listeners. Explosions and nearby matches both
 * lead to `TryCrush`. The stone caches itself on the field in `Awake` and removes itself in
 * `OnDestroy`.
 */
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class Stone : Block
    {
        private void Awake()
        {
            this.Destroying = false;
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override bool ProcessExplodeIn(ExplosionInfo info)
        {
            // Limits once-only explosions to one crush per move. Example: at `MovesCount` 5 with
            // `lastMovesCount` 0, it becomes 6; the first once-only blast sees 5<6, sets 5 and
            // crushes; a second blast in move 5 sees 5<5 false and does nothing. Other explosions
            // always crush.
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

            TryCrush();
            return true;
        }

        public override bool ProcessMatchNear(int nearId)
        {
            // Nearby matches only crush a stone at level 1 or below.
            if (level > 1)
            {
                return false;
            }
            TryCrush();
            return true;
        }

        public override void TryCrush()
        {
            if (level <= 0)
            {
                return;
            }
            eventCountBorn = SessionAssistant.EventCount;
            SessionAssistant.main.Pool.Pop("StoneCrush", new AutoPushParticleEffect.Memento
            {
                position = transform.position,
                rotation = Quaternion.identity
            });
            AudioAssistant.Shot("BlockCrush");
            this.level--;
            if (level == 0)
            {
                this.Destroying = true;
                // Lets chips fall into the freed slot.
                this.slot.gravity = true;
                
                CollectItemData data = new CollectItemData();
                data.id = 0x1C;
                data.item = this.transform;
                data.bornPos = this.transform.position;
                data.prefabName = "StoneCollectEffect";
                
                LevelLogic logic = SessionAssistant.logic;
                // If the collection is accepted the stone is removed at once; otherwise it plays
                // the fade and is destroyed after the clip's length.
                if (logic.Collect(data))
                {
                    Destroy(this.gameObject);
                }
                else
                {
                    Animation animation = GetComponent<Animation>();
                    animation.Play("GrassFadeOut");
                    Destroy(this.gameObject, animation.GetClip("GrassFadeOut").length);
                }
                
                EventManager.Notify<IBlockDestroyEventHandler>(delegate(IBlockDestroyEventHandler n)
                { n.OnBlockDestroy(slot); });
            }
            else if(level - 1 < sprites.Length)
            {
                sr.sprite = sprites[level - 1];
            }
        }
    }
}
