/*
 * Ground tile chip with layered power. Its renderers show the remaining layers, and each Attack
 * plays a crush effect and removes one layer. When the power drops below zero, the hit goes to the
 * content on top through the ContentComposite. If nothing is on top, the tile destroys itself and
 * notifies jelly handlers with its former slot. The tile is also the root IContentComposite for
 * its content. In Update it redraws its border from neighbouring ground tiles whenever the session
 * change counter moved, at most once per _updateBorderTime and never while moving.
 */
using Core.InputModule.Handlers;
using Match3Engine.Core;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class GroundComposite : Chip, IContentComposite, IContentItem
    {
        [SerializeField] private float _updateBorderTime = 0.2f;

        [SerializeField] private SpriteRenderer[] _powerRenderers;

        [SerializeField] private ContentComposite _contentComposite;

        [SerializeField] private BorderedTile _border;

        private int _power;

        private int _eventCountBorn;
        private int _changesTickCounter;

        private float _updateTimeCounter;

        public int HP => _power;
        
        public bool Empty => _contentComposite.Empty;

        protected override void Awake()
        {
            base.Awake();
            FieldAssistant.main.CacheItem(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize(int power)
        {
            _eventCountBorn = SessionAssistant.EventCount;

            // Clamped to the renderer count. Power 3 with 3 renderers gives SetSkin(2), which
            // enables all three.
            _power = Mathf.Clamp(power, 0, _powerRenderers.Length);
            SetSkin(HP - 1);
        }

        public void AddContent(ContentItem item)
        {
            _contentComposite.AddContent(item);
        }

        public void RemoveContent(ContentItem item)
        {
            _contentComposite.RemoveContent(item);
        }

        public IContentComposite GetParent()
        {
            return this;
        }

        public void SetParent(ContentComposite composite)
        {
        }

        public bool Attack()
        {
            // Outside play the hit is rejected and no layer is lost.
            if (!SessionAssistant.IsPlaying)
            {
                return false;
            }

            _eventCountBorn = SessionAssistant.EventCount;

            AudioAssistant.Shot("Break_Earth");
            // The effect is chosen before the decrement. Power 0 means this hit breaks the last
            // layer, so the full crush effect plays.
            SessionAssistant.main.Pool.Pop(_power == 0 ? "GroundCrushFull" : "GroundCrush",
                new AutoPushParticleEffect.Memento
                {
                    position = transform.position,
                    rotation = Quaternion.identity
                });


            // Example: power 1 drops to 0, which is not dead, and SetSkin(-1) hides every
            // renderer. The next hit takes it to -1, which is dead.
            var dead = --_power < 0;

            if (!dead)
            {
                SetSkin(HP - 1);
                return true;
            }
            
            if (!Empty)
            {
                //Если слой был пуст, разрушаем надземный элемент
                return _contentComposite.Attack();
            }
            else
            {
                //Если на слое ничего не было, значит мы дошли до точки сборки и тут слой не нужен

                Slot targetSlot = null;

                // The slot is captured before Destroy, because destruction detaches the tile from
                // it.
                if (parentSlot != null)
                {
                    targetSlot = parentSlot.slot;
                }
                
                // Teardown, including ParentRemove and destroying this object, is done by
                // ContentComposite.Destroy.
                Destroy();

                if (targetSlot != null)
                {
                    EventManager.Notify<IJellyEventHandler>(n =>
                        n.OnChipDestroy(targetSlot));
                }

                return true;
            }
        }

        public void UpdateBorder()
        {
            var s = GetSlot();

            if (s != null)
            {
                foreach (var pair in Utils.DirMap)
                {
                    var offset = pair.Value;
                    var target = FieldAssistant.main.GetSlot(s.x + offset[0], s.y + offset[1]);
                    // An Env side is true when no ground tile is next to it; a ground neighbour
                    // makes it false.
                    _border.Env[pair.Key] = !(target != null && target.GetChip() is GroundComposite);
                }

                _border.UpdateState();
            }
        }

        public Slot GetSlot()
        {
            if (parentSlot != null)
            {
                return parentSlot.slot;
            }

            return null;
        }

        public void Destroy()
        {
            _contentComposite.Destroy();
            _contentComposite = null;
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        protected override void Update()
        {
            base.Update();

            // Redraws only when session changes happened, the throttle time has passed and the
            // tile is not moving.
            if (_changesTickCounter != SessionAssistant.main.changes && _updateTimeCounter <= Time.time && !move)
            {
                _changesTickCounter = SessionAssistant.main.changes;
                _updateTimeCounter = Time.time + _updateBorderTime;

                UpdateBorder();
            }
        }

        protected override bool DoMatchNear(int nearId)
        {
            return Attack();
        }

        /// <summary>
        /// Same once-per-move guard as the other chips, except a suppressed isOnce explosion
        /// returns false here.
        /// </summary>
        protected override bool DoExplode(ExplosionInfo info)
        {
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }

            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    return Attack();
                }

                return false;
            }
            else
            {
                return Attack();
            }
        }

        private void SetSkin(int skin)
        {
            for (var i = 0; i < _powerRenderers.Length; i++)
            {
                _powerRenderers[i].enabled = i <= skin;
            }
        }
    }
}
