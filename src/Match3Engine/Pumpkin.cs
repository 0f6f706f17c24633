/*
 * A board ability backed by a LiquidBottle that covers a width-by-height block of cells and
 * explodes the whole field once it is full. Initialize reads the size and capacity from the level
 * cell data and subscribes to the bottle's events. The bottle keeps the fill state, and this class
 * forwards its properties and reacts to its callbacks. Explosions and nearby matches each add one
 * unit of liquid, and every processing callback writes the fill fraction into the liquid material.
 * The filled callback starts DestroyField, which explodes every slot starting nearest the centre,
 * then removes this ability from the chips under the block and destroys the object.
 */
using Core.InputModule.Handlers;
using Match3Engine.Core;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.ObjectPool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Pumpkin : Core.Ability.Ability, ILiquidBottle
    {
        [SerializeField] private Core.ArtRootComponent artRoot;
        [SerializeField] private Renderer luquidRenderer;
        [SerializeField] private Animation animationController;
        [SerializeField] private LiquidBottle bottleImpl;

        public bool Filled => bottleImpl.Filled;
        public bool Emptied => bottleImpl.Emptied;
        public bool FullReserve => bottleImpl.FullReserve;
        public bool EmptyReserve => bottleImpl.EmptyReserve;
        public float ReservedCapacity => bottleImpl.ReservedCapacity;
        public float FillingProgress => bottleImpl.FillingProgress;
        public float FillingProgressLimit => bottleImpl.FillingProgressLimit;
        public Animation AnimationController => animationController;

        private int _width;
        private int _height;
        private int _eventCount;
        /// <summary>
        /// The shader float that receives FillingProgress divided by Capacity.
        /// </summary>
        private readonly string _filledParamName = "_Progress";

        public float Capacity { get => bottleImpl.Capacity; set => bottleImpl.Capacity = value; }
        public float ProccesSpeed { get => bottleImpl.ProccesSpeed; set => bottleImpl.ProccesSpeed = value; }

        public void Initialize(Match3Level.CellData data)
        {
            _width = data.width;
            _height = data.height;
            _eventCount = SessionAssistant.EventCount;

            Capacity = data.pumpkinCapacity;
            ProccesSpeed = 5;
            SetFilled(0);

            // Calling Initialize again would add these handlers a second time, so each bottle
            // event would run them twice.
            bottleImpl.OnFilled += OnFilled;
            bottleImpl.OnProccesing += OnProccesing;
            bottleImpl.OnEmptied += OnEmptied;
        }

        public override void OnFocused()
        {

        }

        public override void OnUnfocused()
        {

        }

        public override int GetLayer()
        {
            return artRoot.GetOrderLayer();
        }

        public override void SetLayer(int layer)
        {

        }

        public override bool OnClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        public override bool OnExplode(ExplosionInfo info)
        {
            // Resets the once-per-move check when MovesCount has risen above the stored value. For
            // example, moves rising from 5 to 8 with lastMovesCount 5 set it to 9, so the next
            // isOnce explosion counts.
            if(lastMovesCount < SessionAssistant.MovesCount)
                lastMovesCount = SessionAssistant.MovesCount + 1;


            if (info.isOnce)
            {
                // With moves counting down, MovesCount 9 and lastMovesCount 10 let the first
                // isOnce explosion fill and store 9. Later ones in the same move still return true
                // but add nothing.
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    OnFillTriggerReaction();
                }
                return true;
            }
            else
            {
                OnFillTriggerReaction();
                return true;
            }

        }

        public override bool OnMatch(MatchInfo info)
        {
            return true;
        }

        public override bool OnMatchNear(int nearId)
        {
            OnFillTriggerReaction();
            return true;
        }

        public override bool OnMove(IHandlerVisitor visitor, Vector3 position)
        {
            return true;
        }

        public override bool OnPressDown(IHandlerVisitor visitor)
        {
            return true;
        }

        public override bool OnPressUp(IHandlerVisitor visitor)
        {
            return true;
        }

        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide)
        {
            return true;
        }

        public void ReserveCapacity(float amount) => bottleImpl.ReserveCapacity(amount);

        public void FillIn(float amount) => bottleImpl.FillIn(amount);

        public void SetPosition()
        {
            // The local position is half the world offset between the first cell (X, Y) and the
            // corner cell (X+w-1, Y-h+1). Local z is taken from the current world z.
            Slot minPoint = FieldAssistant.main.GetSlot(X, Y);
            Slot borderPoint = FieldAssistant.main.GetSlot(X + (_width - 1), Y - (_height - 1));
            Vector3 dimensions = borderPoint.transform.position - minPoint.transform.position;
            transform.localPosition = new Vector3(dimensions.x / 2, dimensions.y / 2, transform.position.z);
        }

        private void OnFillTriggerReaction()
        {
            // Liquid is added only during play and only until the bottle reports Filled.
            if (SessionAssistant.IsPlaying && !bottleImpl.Filled)
            {
                _eventCount = SessionAssistant.EventCount;
                FillIn(1);
            }
        }

        private void OnEmptied(LiquidBottle liquid)
        {
        }

        private void OnProccesing(LiquidBottle liquid)
        {
            // For example, progress 3 with capacity 12 writes 0.25 to the material.
            SetFilled(liquid.FillingProgress / liquid.Capacity);
        }

        private void OnFilled(LiquidBottle liquid)
        {
            StartCoroutine(DestroyField());
        }
        private void SetFilled(float value)
        {
            luquidRenderer.material.SetFloat(_filledParamName, value);
        }

        private void SelfDestroy()
        {
            int minX = X;
            int minY = Y;

            // Expects a slot with a chip in every cell of the block, from (X, Y) to (X+w-1,
            // Y-h+1).
            for(int x = 0; x < _width; x++)
            {
                for (int y = 0; y < _height; y++)
                {
                    Slot slot = FieldAssistant.main.GetSlot(minX + x, minY - y);
                    Chip chip = slot.GetChip();
                    chip.RemoveAbility<Pumpkin>(this);
                }
            }

            Destroy(gameObject);
        }

        IEnumerator DestroyField()
        {
            // Both counters stay raised for the whole coroutine and are lowered just before
            // SelfDestroy.
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;

            yield return new WaitForSeconds(0.5f);

            Slot borderSlot = FieldAssistant.main.GetSlot(X + (_width - 1), Y - (_height - 1));
            Vector2 center = new Vector2((X + borderSlot.X) / 2, (Y + borderSlot.Y) / 2);
            // A copy of all slots, sorted by squared distance from the block's centre so the
            // explosions spread outward.
            List<Slot> slots = new List<Slot>(FieldAssistant.main.allSlots);

            slots.Sort((Slot sA, Slot sB) =>
            {
                return (int)(Mathf.Pow(sA.x - center.x, 2) + Mathf.Pow(sA.y - center.y, 2) -
                        ((Mathf.Pow(sB.x - center.x, 2) + Mathf.Pow(sB.y - center.y, 2))));
            });



            int count = 0;

            SessionAssistant.main.Pool.Pop<AutoPushParticleEffect>(
                "Rainbow_Boom",
                new AutoPushParticleEffect.Memento { position = this.transform.position, rotation = Quaternion.identity });
            // The art is hidden when the effect starts, but the object stays alive until the
            // explosions are done.
            artRoot.gameObject.SetActive(false);

            // count reaches 8 before 7 < count holds, so eight slots explode per frame. For
            // example, 64 slots take eight frames.
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].ProcessExplode(new ExplosionInfo(Explosion.Fire));
                count++;
                if (7 < count)
                {
                    count = 0;
                    yield return null;
                }
            }


            yield return new WaitForSeconds(0.5f);

            SessionAssistant.main.matching--;
            SessionAssistant.main.animate--;

            SelfDestroy();
        }
    }
}
