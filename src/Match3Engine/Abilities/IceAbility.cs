/*
 * Ice overlay on a chip that loses one power level per hit and disappears at zero. SetPower picks
 * the matching bottom and top sprite pair. SetLayer wraps the chip's children in a shrunken
 * temporary object and parents the ice to the chip, and AttackIce undoes that wrapping when the
 * ice breaks. Explosions, matches on the chip and nearby matches on a friable chip all lead into
 * AttackIce, while an explosion flagged isOnce lands at most once per move.
 */
using Core.InputModule.Handlers;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine.Abilities
{
    public class IceAbility : Ability
    {
        [SerializeField]
        private Sprite[] powerSpritesBottom;

        [SerializeField]
        private Sprite[] powerSpritesTop;

        [SerializeField]
        private Vector3 contentScale = Vector3.one * 0.87f;

        [SerializeField]
        private SpriteRenderer skinRendererBottom;

        [SerializeField]
        private SpriteRenderer skinRendererTop;

        private Vector3 _cacheContentScale;
        private GameObject _tempChipArt;
        private int        _eventCountBorn;
        
        public int Power { get; private set; }

        public void SetPower(int power)
        {
            Power = power;
            // Power counts from 1 and the sprite arrays from 0, so power 2 selects element 1 of
            // both arrays. Power 0, or any power past the top array's length, leaves both
            // renderers with no sprite.
            var index = Power - 1;
            if (0 <= index && index < powerSpritesTop.Length)
            {
                SetSkin(powerSpritesBottom[index], powerSpritesTop[index]);
                return;
            }
            SetSkin(null, null);
        }

        public override void OnFocused()
        {
            _eventCountBorn = SessionAssistant.EventCount;
        }

        public override void OnUnfocused() { }

        public override int GetLayer()
        {
            return skinRendererTop.sortingOrder;
        }

        public override void SetLayer(int layer)
        {
            var mySlot = FieldAssistant.main.GetSlot(X, Y);
            var chip = mySlot.GetChip();
            var id = chip.id;
            var artRenderer = chip.artRoot.GetComponentInChildren<SpriteRenderer>();
            _cacheContentScale                = chip.artRoot.transform.localScale;
            // Chips with id 25 get the bottom skin four sorting orders below their art and all
            // others one below; the top skin always goes two above.
            if (id == 25)
            {
                skinRendererBottom.sortingOrder   = artRenderer.sortingOrder - 4;
            }
            else
            {
                skinRendererBottom.sortingOrder   = artRenderer.sortingOrder - 1;
            }

            // The wrapping runs once; later calls only reorder the renderers.
            if (_tempChipArt == null)
            {
                _tempChipArt = new GameObject()
                {
                    name = "tempArt"
                };
                _tempChipArt.transform.SetParent(mySlot.transform);
                _tempChipArt.transform.localPosition = Vector3.zero;
                _tempChipArt.transform.localScale    = Vector3.one;

                // Reparenting removes the child from the chip, so the next child moves down to
                // index 0; the i-- keeps the loop reading index 0 until the chip has no children
                // left.
                for (var i = 0; i < chip.transform.childCount; i++)
                {
                    var child = chip.transform.GetChild(i);
                    // Assigning Transform.parent keeps the world transform, which would change the
                    // local scale, so the old local scale is put back after the move.
                    var scale = child.localScale;
                    child.parent        = _tempChipArt.transform;
                    child.localPosition = Vector3.zero;
                    child.localScale    = scale;
                    i--;
                }
                _tempChipArt.transform.SetParent(chip.transform);
                _tempChipArt.transform.localScale = contentScale;
                
                gameObject.transform.SetParent(chip.transform);
                gameObject.transform.localScale = _cacheContentScale;
                gameObject.transform.localPosition = Vector3.zero;
                _tempChipArt.transform.localPosition = Vector3.zero;
            }
            skinRendererTop.sortingOrder      = artRenderer.sortingOrder + 2;
        }

        public override bool OnClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        public override bool OnPressDown(IHandlerVisitor visitor)
        {
            return true;
        }

        public override bool OnMove(IHandlerVisitor visitor, Vector3 position)
        {
            return true;
        }

        public override bool OnSwap(IHandlerVisitor visitor, Side swapSide)
        {
            return true;
        }

        public override bool OnPressUp(IHandlerVisitor visitor)
        {
            return true;
        }

        public override bool OnExplode(ExplosionInfo info)
        {
            // Gate for isOnce explosions: with MovesCount 5 and lastMovesCount 3, the value
            // becomes 6, the test 5 < 6 passes and lastMovesCount drops to 5, so a second isOnce
            // blast in the same move fails 5 < 5 and leaves the ice intact. Explosions without
            // isOnce always attack.
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1;
            }
            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    AttackIce();
                }
                return true;
            }
            AttackIce();
            return true;
        }

        public override bool OnMatch(MatchInfo info)
        {
            AttackIce();
            return true;
        }

        public override bool OnMatchNear(int nearId)
        {
            var chip = GetRoot() as Chip;
            if (chip.friable)
            {
                AttackIce();
            }
            return true;
        }

        private void AttackIce()
        {
            if (SessionAssistant.IsPlaying == false)
                return;

            _eventCountBorn = SessionAssistant.EventCount;
            SetPower(Power = Power - 1);

            if (Power <= 0)
            {
                var slot = FieldAssistant.main.GetSlot(X, Y);
                var chip = slot.GetChip();
                
                // This undoes SetLayer's wrapping: the wrapper gets the cached art-root scale
                // back, and its children return to the chip through the same index-0 loop.
                if (_tempChipArt != null)
                {
                    _tempChipArt.transform.localScale = _cacheContentScale;
                    for (var i = 0; i < _tempChipArt.transform.childCount; i++)
                    {
                        var child          = _tempChipArt.transform.GetChild(i);
                        child.SetParent(chip.transform);
                        child.localPosition = Vector3.zero;
                        i--;
                    }
                    Destroy(_tempChipArt);
                }
                GetRoot().RemoveAbility(this);
                Destroy(gameObject);
                // Deactivating and then reactivating the chip runs its components' disable and
                // enable callbacks before the idle animation restarts.
                chip.gameObject.SetActive(false);
                chip.gameObject.SetActive(true);
                chip.animations.PlayIdleAnimation(chip.animController, true);
            }

            // Sound and particles play on every hit during play, whether or not the ice breaks.
            // Unity defers Destroy to the end of the frame, so transform.position still reads the
            // ice's position here.
            AudioAssistant.Shot("IceCrush");
            SessionAssistant.main.Pool.Pop(
                "IceCrush", new AutoPushParticleEffect.Memento()
                {
                    position = transform.position,
                    rotation = Quaternion.identity
                });
        }

        private void SetSkin(Sprite skinBottom, Sprite skinTop)
        {
            skinRendererBottom.sprite = skinBottom;
            skinRendererTop.sprite = skinTop;
        }
    }
}
