/*
 * Coloured ball that is collected when its own colour is matched next to it or when it is
 * exploded. Initialize sets its colour and sprite, and Collect starts CollectRoutine once. The
 * routine hands the ball to the level logic, or plays a crush animation if the logic does not take
 * it, then removes the ball from its slot and destroys it.
 */
namespace Match3Engine
{
    using System.Collections;
    using global::Core.InputModule.Handlers;
    using static Core.Ability.Interact;
    using ObjectPool;
    using UnityEngine;
    using Match3Engine.Builder.Resource;
    using Match3Engine.Builder;
    
    public class ColorBall : Chip
    {
        [SerializeField]
        private SpriteRenderer bodyRenderer;
        [SerializeField]
        private int targetReactionColor = -1;

        private bool _destroyed;

        // Unity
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

        public void Initialize(Match3Level.CellData data)
        {
            _destroyed = false;
            // The colour index is also the sprite index, the colour DoMatchNear reacts to and the
            // suffix of the collect effect prefab name.
            targetReactionColor = data.colorBallColor;
            
            // Setup appearance
            ColorBallResource resource =
                ResourceManager.GetResource<ColorBallResource>("Match3/ColorBallResource", string.Empty);
            bodyRenderer.sprite = resource.sprites[targetReactionColor];
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // Once per move for isOnce explosions: e.g. MovesCount 4 and lastMovesCount 0 give 5,
            // the first isOnce explosion drops it to 4 and collects, and a second one in move 4
            // returns false.
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }
            
            
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    return Collect(); 
                }

                return false;
            }
            else
            {
                return Collect();
            }
        }

        protected override bool DoMatchNear(int nearId)
        {
            if (nearId == targetReactionColor)
            {
                return Collect();
            }
            
            return false;
        }

        // Privates
        private bool Collect()
        {
            if (!_destroyed)
            {
                // _destroyed makes repeated calls return false and start no second routine.
                _destroyed = !_destroyed;
                StartCoroutine(CollectRoutine());
                return true;
            }
            
            return false;
        }

        // Collect
        private IEnumerator CollectRoutine()
        {
            // matching stays raised until the ball is removed.
            SessionAssistant.main.matching++;

            var logic = SessionAssistant.logic;

            var info = new CollectItemData
            {
                id = this.id,
                item = transform,
                bornPos = transform.position,
                prefabName ="ColorBallCollectEffect_" + targetReactionColor,
                upScale = 1
            };

            bool collecting = logic.Collect(info);

            // When the logic does not take the ball, it crushes in place and waits for the
            // animation to finish before removal.
            if (!collecting)
            {
                animations.PlayDestroyAnimation(animController);
                AudioAssistant.Shot("ChipCrush");

                yield return new WaitWhile(() => animController.isPlaying);
            }

            SessionAssistant.main.matching--;
            
            ParentRemove();
            Destroy(this.gameObject);
        }
    }
}
