/*
 * Implements a board chip that, once activated by a swap, flies in the swap direction from slot to
 * slot. It fires a fire explosion on every slot it passes except the final one, then runs a
 * radius-based map explosion there. Swaps and clicks go to the handler visitor, and `Activate`
 * starts the `DestroyLine` coroutine only once. While the flight runs, the slots in its path are
 * swap-locked and `SessionAssistant.main.animate` stays raised until the rocket destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Extension;
using Core.InputModule.Handlers;
using Match3Engine.Explosions;
using DG.Tweening;

namespace Match3Engine
{
    public class SwapRocket : Chip
    {
        /// <summary>
        /// Used for the explosion map, the impulse map, and the check that clears the start slot's
        /// chip.
        /// </summary>
        [Range(0, 3)] [SerializeField] private int explosionRadius;
        [SerializeField] private Sprite flyRocket;
        [SerializeField] private GameObject fire;
        [SerializeField] private SpriteRenderer rocketRenderer;

        /// <summary>
        /// Amount passed to `CollectEnergy` after the final explosion.
        /// </summary>
        public int rainbowEnergy = 2;

        /// <summary>
        /// World units per second used by `MoveTo`.
        /// </summary>
        public float speed = 5f;

        /// <summary>
        /// Guards `Activate` so a second call while flying or exploding does nothing.
        /// </summary>
        private bool _activated;
        private IExplosionInstruction _explosion;

        protected override void Awake()
        {
            base.Awake();
            _activated = false;
            fire.SetActive(false);
        }

        protected override bool DoSwap(IHandlerVisitor visitor, Side swapSide)
        {
            visitor.OnSwap(this, swapSide);
            return true;
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            // The click is forwarded only while the chip is idle and its slot allows swapping, but
            // the method reports true either way.
            if (!swappingState && !move && !LockSwap && !swappingAnim && parentSlot.slot.SwapUnlocked())
            {
                visitor.OnClick(this);
            }

            return true;
        }

        public void Activate(Side swapSide)
        {
            if (!_activated)
            {
                _activated = !_activated;
                // Flags the chip as being destroyed from the moment the flight begins.
                destroing = _activated;
                AudioAssistant.Shot("swap_rocket_fly");
                StartCoroutine(DestroyLine(swapSide));
            }
        }

        /// <summary>
        /// Ignores explosions that hit this chip and reports true.
        /// </summary>
        protected override bool DoExplode(ExplosionInfo info)
        {
            return true;
        }

        /// <summary>
        /// Scans outward one cell at a time and skips coordinates where `GetSlot` returns null. For
        /// example, Left from x=3 with no slot at x=2 returns the slot at x=1. The result is null
        /// once the board edge is reached. Top raises y and Bottom lowers it.
        /// </summary>
        private Slot GetNextSlot(Slot currSlot, Side swapSide)
        {
            Slot nextSlot = null;
            switch (swapSide)
            {
                case Side.Left:
                {
                    for (int i = currSlot.x - 1; i >= 0 && nextSlot == null; i--)
                    {
                        nextSlot = FieldAssistant.main.GetSlot(i, currSlot.y);
                    }

                    break;
                }
                case Side.Top:
                {
                    for (int i = currSlot.y + 1, n = FieldAssistant.main.field.height; i < n && nextSlot == null; i++)
                    {
                        nextSlot = FieldAssistant.main.GetSlot(currSlot.x, i);
                    }

                    break;
                }
                case Side.Right:
                {
                    for (int i = currSlot.x + 1, n = FieldAssistant.main.field.width; i < n && nextSlot == null; i++)
                    {
                        nextSlot = FieldAssistant.main.GetSlot(i, currSlot.y);
                    }

                    break;
                }
                case Side.Bottom:
                {
                    for (int i = currSlot.y - 1; i >= 0 && nextSlot == null; i--)
                    {
                        nextSlot = FieldAssistant.main.GetSlot(currSlot.x, i);
                    }

                    break;
                }
            }

            return nextSlot;
        }

        private IEnumerator MoveTo(Vector3 position)
        {
            // `MoveTowards` never overshoots, so the position eventually equals the target exactly
            // and the loop ends.
            while (transform.position != position)
            {
                transform.position = Vector3.MoveTowards(transform.position, position, speed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator DestroyLine(Side side)
        {
            SessionAssistant.MovesCount--;
            SessionAssistant.EventCount++;
            SessionAssistant.main.animate++;

            SetFlyState(side);
            
            // Collects the same slots the flight will visit, so every one of them can be locked
            // against swaps until the explosion ends.
            var line = GetLine(parentSlot.slot, side);
            var count = 0;
            foreach (var number in line)
            {
                number.LockSwap = true;
            }
            
            var lastSlot = parentSlot.slot;
            var nextSlot = GetNextSlot(lastSlot, side);
            while (nextSlot != null)
            {
                // Yielding the nested enumerator makes Unity finish the move before the next step.
                yield return MoveTo(nextSlot.transform.position);
                lastSlot = nextSlot;
                nextSlot = GetNextSlot(lastSlot, side);
                // The slot just reached is set on fire only when another slot lies beyond it; the
                // last slot is left for the map explosion.
                if (nextSlot != null)
                {
                    lastSlot.ProcessExplode(new ExplosionInfo(Explosion.Fire, true));
                }
                
                // Counts every slot moved into, including the final one.
                count++;
            }

            artRoot.SetActive(false);
            AudioAssistant.Shot("swap_rocket_smash");
            _explosion =
                new MapExplosionInstruction(Constants.GetExplosionMap(explosionRadius,
                        FieldAssistant.main.SideToMoveDirection(side), Mathf.Clamp(count, 0, 99)),
                    Constants.GetImpulseMap(explosionRadius), explosionRadius, new ExplosionInfo(Explosion.Fire));
            // With radius 1, a flight of 3 slots gives 1 <= 1 and clears the start slot's chip; a
            // flight of 4 leaves it set.
            if (count - 2 <= explosionRadius)
            {
                parentSlot.slot.SetChip(null);
            }
            
            // If the rocket never moved, `lastSlot` is still its own slot.
            yield return _explosion.Do(lastSlot);
            foreach (var number in line)
            {
                number.LockSwap = false;
            }
            
            SessionAssistant.logic.CollectEnergy(rainbowEnergy, transform);
            
            EventManager.Notify<IRocketDestroyHandler>(x => x.OnRocket(lastSlot));
            
            // Unity defers destruction to the end of the frame, so the counter decrement below
            // still runs.
            Destroy(gameObject);
            SessionAssistant.main.animate--;
        }

        private void SetFlyState(Side side)
        {
            rocketRenderer.sprite = flyRocket;
            fire.SetActive(true);
            artRootComponent.SetLayer("Particles");
            // Top keeps the art unrotated, while the other sides turn it about z to face the
            // flight.
            if (side == Side.Bottom)
            {
                artRoot.transform.Rotate(Vector3.forward * 180);
            }
            else if (side == Side.Right)
            {
                artRoot.transform.Rotate(Vector3.forward * -90);
            }
            else if (side == Side.Left)
            {
                artRoot.transform.Rotate(Vector3.forward * 90);
            }
        }

        /// <summary>
        /// Walks the same `GetNextSlot` chain as the flight, without moving.
        /// </summary>
        private List<Slot> GetLine(Slot parentSlot, Side side)
        {
            var line = new List<Slot>();
            var lastSlot = parentSlot;
            var nextSlot = GetNextSlot(lastSlot, side);
            while (nextSlot != null)
            {
                line.Add(nextSlot);
                lastSlot = nextSlot;
                nextSlot = GetNextSlot(lastSlot, side);
            }

            return line;
        }
    }
}
