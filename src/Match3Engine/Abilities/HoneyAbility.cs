/*
 * A honey cover on a slot that absorbs input and breaks in one hit from an explosion or a nearby
 * match. While it exists it marks its slot as honey and draws a border on the sides that face no
 * other honey. Breaking clears that mark, reports a collection and lets neighbours refresh. It
 * also listens for dragon targeting, which announces its destruction early and suppresses any
 * later announcement.
 */
using Core.InputModule.Handlers;
using Match3Engine.Abilities.Extension;
using Match3Engine.Core;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.Abilities
{
    public class HoneyAbility : Match3Engine.Core.Ability.Ability, IDragonEventHandler, IEventHandler
    {
        [SerializeField] private BorderedTile _border;
        [SerializeField] private Match3Engine.Core.ArtRootComponent _artRoot;
        private bool isAttacked;
        public Slot slot;

        public void Initialize()
        {
            // Attack undoes both the cache entry and the event subscription, and OnDestroy removes
            // the cache entry as well.
            FieldAssistant.main.CacheItem(this);
            EventManager.AddHandler(this);
        }

        public override void OnFocused()
        {
            UpdateBorder();
            FieldAssistant.main.GetSlot(X, Y).SetHoney(true);
        }

        public override void OnUnfocused()
        {
        }

        public override int GetLayer() => this._artRoot.GetOrderLayer();

        /// <summary>
        /// The art is drawn two orders above the layer it is given.
        /// </summary>
        public override void SetLayer(int layer) => this._artRoot.SetOrderLayer(layer + 2);

        /// <summary>
        /// Every input handler returns true. Click and swap also pass the honey on to the visitor.
        /// </summary>
        public override bool OnClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        public override bool OnExplode(ExplosionInfo info)
        {
            // Once-only explosions go through the same per-MovesCount gate as the block chip.
            if (lastMovesCount < SessionAssistant.MovesCount)
                lastMovesCount = SessionAssistant.MovesCount + 1;
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    Attack(info.type);
                }
                return true;
            }
            Attack(info.type);
            return true;
        }

        public override bool OnMatch(MatchInfo info) => true;

        public override bool OnMatchNear(int nearId)
        {
            // A nearby match breaks it with a Fire attack, except when nearId is 1025.
            if (nearId != 1025)
                Attack(Explosion.Fire);
            return true;
        }

        public override bool OnMove(IHandlerVisitor visitor, Vector3 position) => true;

        public override bool OnPressDown(IHandlerVisitor visitor) => true;

        public override bool OnPressUp(IHandlerVisitor visitor) => true;

        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide)
        {
            visitor.OnSwap(this, swapSide);
            return true;
        }

        private void Attack(Explosion type)
        {
            // Skipped when OnDragonTarget has already sent the destroy event, so listeners hear
            // about each honey once.
            if (!isAttacked)
                EventManager.Notify(delegate (IHoneyEventHandler n)
                {
                    n.OnHoneyDestroy(this, type);
                });
            ContentAssistant.main.GetItem("HoneyCrush", this.transform.position);
            // The slot's honey flag and this ability are removed before UpdateNearHoney runs, so
            // neighbours are refreshed without this honey.
            FieldAssistant.main.GetSlot(X, Y).SetHoney(false);
            FieldAssistant.main.RemoveCachedItem(this);
            LevelLogic l = SessionAssistant.logic;
            CollectItemData d = new CollectItemData();
            d.id = 16;
            d.item = transform;
            d.bornPos = transform.position;
            d.prefabName = "HoneyCollectEffect";
            l.Collect(d);
            Slot slot = FieldAssistant.main.GetSlot(X, Y);
            EventManager.RemoveHandler(this);
            GetRoot().RemoveAbility(this);
            slot.UpdateNearHoney();
            Object.Destroy(gameObject);
        }

        public void UpdateBorder()
        {
            Slot slot1 = FieldAssistant.main.GetSlot(X, Y);
            if (slot1 == null)
                return;
            foreach (KeyValuePair<int, int[]> dir1 in Utils.DirMap)
            {
                int[] numArray = dir1.Value;
                Slot slot2 = FieldAssistant.main.GetSlot(slot1.x + numArray[0], slot1.y + numArray[1]);
                // A border edge faces each direction whose neighbour is off the field or has no
                // HoneyAbility, so only the outline of a honey patch shows.
                _border.Env[dir1.Key] = slot2 == null || slot2.GetAbility<HoneyAbility>() == null;
            }
            _border.UpdateState();
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void OnDragonTarget(Slot targetSlot)
        {
            // Reacts only to a dragon aimed at this honey's own slot. It sends the FireRocket
            // destroy event and unregisters, but the honey itself stays until Attack.
            if (!(targetSlot == FieldAssistant.main.GetSlot(X, Y)))
                return;
            EventManager.Notify(delegate (IHoneyEventHandler n)
            {
                n.OnHoneyDestroy(this, Explosion.FireRocket);
            });
            isAttacked = true;
            EventManager.RemoveHandler(this);
        }
    }
}
