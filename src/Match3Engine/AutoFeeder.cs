/*
 * A chip holding a liquid gauge that drains each time it is hit and destroys itself when its level
 * runs out. Explosions, adjacent matches and outside calls all end in Attack, which plays the
 * crush animation, sends a random collect effect to LevelLogic and lowers level. The gauge shows
 * the remaining level divided by startLevel.
 */
using System;
using UnityEngine;
using Core.InputModule.Handlers;
using static Match3Engine.Core.Ability.Interact;

namespace Match3Engine
{
    public class AutoFeeder : Chip
    {
        [SerializeField]
        private string[] effects;

        public int level = 1;

        private int startLevel;

        [SerializeField]
        private SpriteRenderer liquidRenderer;
        [SerializeField]
        private SpriteRenderer liquidTopRenderer;
        [SerializeField]
        private AnimationCurve liquidScaleCurve;

        [SerializeField]
        protected Animation animation;

        private readonly string _filledParamName = "_Filled";

        /// <summary>
        /// startLevel, taken from the cell's ladyBug value, is the divisor of every later fill
        /// ratio; level itself is not set here.
        /// </summary>
        public void Initialize(Match3Level.CellData data)
        {
            startLevel = data.ladyBug;
            SetFilled(1f);
        }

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

        protected void Collect()
        {
            AudioAssistant.Shot("Feeding_Trough");

            int index = UnityEngine.Random.Range(0, effects.Length);

            LevelLogic logic = SessionAssistant.logic;
            CollectItemData data = new CollectItemData();
            data.id = 13;
            data.prefabName = effects[index];
            data.item = transform;
            data.bornPos = transform.position;
            data.upScale = 1f;
            logic.Collect(data);

            // Collect runs before Attack decrements, so level - 1 is the level that will remain:
            // with startLevel 4 and level 4 the fill becomes 0.75.
            float value = level - 1;
            SetFilled(value / startLevel);
        }

        private void SetFilled(float value) {
            liquidRenderer.material.SetFloat(_filledParamName, value);

            float minY = liquidRenderer.transform.localPosition.y - (liquidRenderer.sprite.bounds.extents.y * liquidRenderer.transform.localScale.y);

            // Local y of the top surface: centre 0, sprite height 2 and scale 1 give a bottom of
            // -1, and at value 0.5 a y of 0.
            float y = minY + liquidRenderer.sprite.bounds.size.y * liquidRenderer.transform.localScale.y * value;

            liquidTopRenderer.transform.localPosition = new Vector3(liquidRenderer.transform.localPosition.x, y,
                liquidRenderer.transform.localPosition.z);

            liquidTopRenderer.transform.localScale = Vector3.one * liquidScaleCurve.Evaluate(1f - value);
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // A new move pushes lastMovesCount one past MovesCount, so the first isOnce explosion
            // passes and pulls it back to MovesCount, which blocks further isOnce explosions in
            // that move: at move 5 a stored 3 becomes 6, the chip attacks, and the value drops to
            // 5. Other explosions always attack.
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
            }

            return true;
        }

        protected override bool DoMatchNear(int nearId)
        {
            Attack();
            return true;
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        public void Attack()
        {
            // The effect plays and the level decrements only while level is still positive.
            if (level <= 0)
            {
                return;
            }
            animation.Play("BlockCrush");
            Collect();

            level--;
            if(level <= 0)
            {
                // At zero the slot lets chips fall again before block-destroy handlers are told.
                parentSlot.slot.gravity = true;
                Match3Engine.Core.EventSystem.EventManager.Notify<Match3Engine.Core.EventSystem.IBlockDestroyEventHandler>((n) => { n.OnBlockDestroy(parentSlot.slot); });
                Destroy(gameObject);
            }
        }
    }
}
