/*
 * One cell of the match-3 field. It registers in FieldAssistant.main.allSlots for its lifetime and
 * links to its eight neighbours on Initialize. It also holds references to what sits on it (block,
 * jelly, steel plate, obstacle, collector, portal, transporter, lizard hole, honey and water
 * flags), while the chip itself lives in the SlotForChip component. Matches, explosions and
 * near-matches arrive through ProcessMatch, ProcessExplode and ProcessMatchNear, which give a
 * block the first say where the code allows it. The overridden Do* methods supply the
 * slot-specific part of the inherited handlers. Pointer input is routed to the visitor by block
 * type, or down to the chip.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using Core.InputModule;
using Core.InputModule.Handlers;
using Match3Engine.Abilities;
using Match3Engine.Core.Ability;
using static Match3Engine.Core.Ability.Interact;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class Slot : AbilityRoot, IInputHandler
    {
        /// <summary>
        /// The event kinds a ChipBehaviour can subscribe to on this slot through AddListener.
        /// </summary>
        public enum ListenerType
        {
            MatchIn = 0,
            ExplodeIn = 1,
            MatchNear = 2,
            ExplodeNear = 3,
        }

        [SerializeField] private SpriteRenderer slotIllumination;
        [SerializeField] private SpriteRenderer slotBack;

        /// <summary>
        /// Four orthogonal offsets (right, up, left, down) that ProcessMatchNear walks to reach the
        /// adjacent slots.
        /// </summary>
        public int[,] straightSidesOffsets = new int[,]
        {
            {1, 0},
            {0, 1},
            {-1, 0},
            {0, -1},
        };

        public bool passable;
        public bool locked;
        public bool gravity; // when the chip on a cell is removed it slips
        public bool waitChip;
        public bool simpleBack;
        public int x;
        public int y;
        public Sprite baseSprite;
        /// <summary>
        /// Edge flags computed in UpdateBorder are pushed into this tile.
        /// </summary>
        public BorderedTile _border;

        private SpriteRenderer _sr;

        /// <summary>
        /// Filled from the field in Initialize and set to null by SetWall where a wall separates
        /// the cells; null means no reachable neighbour.
        /// </summary>
        [HideInInspector] public Slot topSlot;
        [HideInInspector] public Slot bottomSlot;
        [HideInInspector] public Slot leftSlot;
        [HideInInspector] public Slot rightSlot;
        [HideInInspector] public Slot topLeftSlot;
        [HideInInspector] public Slot topRightSlot;
        [HideInInspector] public Slot bottomLeftSlot;
        [HideInInspector] public Slot bottomRightSlot;

        /// <summary>
        /// Assigned through SetWall; a null value means no wall on that side.
        /// </summary>
        private Wall topWall;
        private Wall bottomWall;
        private Wall leftWall;
        private Wall rightWall;

        /// <summary>
        /// Makes Initialize run once; ReInitialize clears it to force a rerun.
        /// </summary>
        private bool initialized;

        private Jelly _jelly;
        private Block _block;
        private Obstacle _obstacle;
        private Collector _collector;
        private Portal _portal;
        private Transporter _transporter;
        private SteelPlate _steelPlate;
        private bool honey;
        private bool water;
        private LizardHole lizardHole;

        /// <summary>
        /// Every ListenerType has a list from the start, so indexing never misses. Each list is
        /// kept in ascending Priority order by AddListener.
        /// </summary>
        public Dictionary<ListenerType, List<ChipBehaviour>> listeners = new Dictionary<ListenerType, List<ChipBehaviour>>
        {
            { ListenerType.MatchIn, new List<ChipBehaviour>() },
            { ListenerType.ExplodeIn, new List<ChipBehaviour>() },
            { ListenerType.MatchNear, new List<ChipBehaviour>() },
            { ListenerType.ExplodeNear, new List<ChipBehaviour>() },
        };

        public Slot this[Side index]
        {
            get { return GetNearSlot(index); }
        }

        public override int X
        {
            get { return x; }
        }

        public override int Y
        {
            get { return y; }
        }

        public SlotGravity SlotGravity { get; private set; }

        private SlotForChip slotForChip;

        public SlotForChip SlotForChip
        {
            get { return slotForChip; }
        }


        void Awake()
        {
            // SlotForChip may be absent; then the slot cannot hold a chip, SetChip logs an error
            // and GetChip returns null.
            slotForChip = GetComponent<SlotForChip>();
            SlotGravity = GetComponent<SlotGravity>();
            _sr = GetComponent<SpriteRenderer>();

            // Registered on Awake and removed again in OnDestroy, so allSlots holds only live
            // slots.
            FieldAssistant.main.allSlots.Add(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.allSlots.Remove(this);
        }

        public bool AlreadyGenerated;

        public void Initialize()
        {
            if (initialized)
            {
                return;
            }

            _sr.sprite = baseSprite;

            // All eight directions are looked up from the field, so diagonals are linked as well
            // as straight sides.
            foreach (var side in Utils.allSides)
            {
                SetNearSlot(side, FieldAssistant.main.GetNearSlot(x, y, side));
            }

            UpdateBorder();

            initialized = true;
        }

        private Immovable immovableObject;

        public void UpdateBorder()
        {
            // The slot is looked up by its own coordinates through the field; the border is
            // updated only if the field knows this cell.
            var mainSlot = FieldAssistant.main.GetSlot(X, Y);
            if (mainSlot != null)
            {
                foreach (var dir in Utils.DirMap)
                {
                    var neib = dir.Value;
                    var sl = FieldAssistant.main.GetSlot(mainSlot.x + neib[0], mainSlot.y + neib[1]);
                    // A direction is marked true where the field has no slot, which flags the
                    // field's outer edges and holes for the border tile.
                    _border.Env[dir.Key] = sl == null;
                }

                _border.UpdateState();
            }
        }

        public void ReInitialize()
        {
            initialized = false;
            // Clearing the flag first makes Initialize redo the neighbour links and the border
            // after the field has changed.
            Initialize();
        }

        public void AddListener(ListenerType lType, ChipBehaviour chip)
        {
            listeners[lType].Add(chip);
            // Sorting happens only once there are two or more entries. The comparison orders by
            // ascending Priority, so priorities 5 and 2 end up as 2 then 5.
            if (listeners[lType].Count > 1)
                listeners[lType].Sort((ChipBehaviour a, ChipBehaviour b) => { return a.Priority - b.Priority; });
        }

        public void RemoveListener(ListenerType lType, ChipBehaviour chip)
        {
            // Only the first occurrence is removed, so a behaviour added twice stays listed once.
            if (listeners[lType].Contains(chip))
                listeners[lType].Remove(chip);
        }

        public void DispatchListeners(ListenerType lType, string message)
        {
            // Listeners run in Priority order through SendMessage on each one's GameObject. A
            // listener that sets StopDispatch keeps all later ones from receiving the message.
            foreach (var chip in listeners[lType])
            {
                chip.SendMessage(message);

                if (chip.StopDispatch)
                    return;
            }
        }

        public Slot GetNearSlot(Side s)
        {
            switch (s)
            {
                case Side.Left:
                    return leftSlot;
                case Side.Right:
                    return rightSlot;
                case Side.Top:
                    return topSlot;
                case Side.Bottom:
                    return bottomSlot;
                case Side.TopLeft:
                    return topLeftSlot;
                case Side.TopRight:
                    return topRightSlot;
                case Side.BottomLeft:
                    return bottomLeftSlot;
                case Side.BottomRight:
                    return bottomRightSlot;
            }

            // Any side value not handled above yields null.
            return null;
        }

        public void SetNearSlot(Side s, Slot slot)
        {
            switch (s)
            {
                case Side.Left:
                    leftSlot = slot;
                    break;
                case Side.Right:
                    rightSlot = slot;
                    break;
                case Side.Top:
                    topSlot = slot;
                    break;
                case Side.Bottom:
                    bottomSlot = slot;
                    break;
                case Side.TopLeft:
                    topLeftSlot = slot;
                    break;
                case Side.TopRight:
                    topRightSlot = slot;
                    break;
                case Side.BottomLeft:
                    bottomLeftSlot = slot;
                    break;
                case Side.BottomRight:
                    bottomRightSlot = slot;
                    break;
            }
        }

        public bool HasWall(Side s)
        {
            switch (s)
            {
                case Side.Left:
                    return leftWall != null;
                case Side.Right:
                    return rightWall != null;
                case Side.Top:
                    return topWall != null;
                case Side.Bottom:
                    return bottomWall != null;
            }

            // Only the four straight sides can carry walls; diagonals always report false.
            return false;
        }

        public Wall GetWall(Side s)
        {
            switch (s)
            {
                case Side.Left:
                    return leftWall;
                case Side.Right:
                    return rightWall;
                case Side.Top:
                    return topWall;
                case Side.Bottom:
                    return bottomWall;
            }

            return null;
        }

        public void SetChip(Chip c)
        {
            if (slotForChip)
            {
                // The field's chips grid mirrors this slot: the chip's id, or -1 when empty.
                if (c == null)
                {
                    FieldAssistant.main.field.chips[x, y] = -1;
                }
                else
                {
                    FieldAssistant.main.field.chips[x, y] = c.id;
                }

                slotForChip.SetChip(c);
            }
            else
            {
                // Without a SlotForChip the chip is not stored and the grid is left unchanged.
                Debug.LogErrorFormat("I cant have a chip!!! P.S. My name is {0}", transform.name);
            }
        }

        private int _lastMatchFrame;
        private int _lastMatchNearFrame;

        public void ProcessMatch(MatchInfo info, bool near = false, bool destroyChip = true, bool ignoreFrame = false)
        {
            // A slot handles at most one match per frame unless ignoreFrame is set, so overlapping
            // matches in the same frame do not hit it twice.
            if (ignoreFrame == false)
                if (Time.frameCount == _lastMatchFrame)
                    return;

            // This stamp is also read by neighbours' ProcessMatchNear, which skips slots that
            // matched this frame.
            _lastMatchFrame = Time.frameCount;

            // A block that returns true from ProcessMatchIn consumes the match, and neither the
            // chip nor the slot sees it.
            if (_block != null)
                if (_block.ProcessMatchIn())
                    return;


            Chip c = GetChip();

            var id = -1;

            if (c != null)
            {
                id = c.id;

                // Single & evaluates both sides, so the chip's OnMatch runs even when
                // LockMatchNear is true. Neighbours are notified only when the lock is off and
                // OnMatch returns true.
                if (!c.LockMatchNear & c.OnMatch(info))
                    ProcessMatchNear(id);
            }

            // The slot's own match handling runs whether or not a chip was present.
            OnMatch(info);
        }


        public void ProcessExplode(ExplosionInfo info)
        {
            // The slot's own explosion handling comes first. Only when it reports false does the
            // block get ProcessExplodeIn, and no result is passed back either way.
            if (!OnExplode(info))
            {
                if (_block != null)
                    if (_block.ProcessExplodeIn(info))
                        return;

                return;
            }
        }

        public bool ProcessBooster(BoosterType booster)
        {
            // The booster type does not affect the outcome: every booster is handled as a physical
            // explosion. True means the slot or its block took the hit.
            if (!OnExplode(new ExplosionInfo(Explosion.Physical)))
            {
                if (_block != null)
                    if (_block.ProcessExplodeIn(new ExplosionInfo(Explosion.Physical)))
                        return true;
                return false;
            }

            return true;
        }

        public void ProcessMatchNear(int nearId)
        {
            var _x = X;
            var _y = Y;

            for (var i = 0; i < straightSidesOffsets.GetLength(0); i++)
            {
                var s = FieldAssistant.main.GetSlot(_x + straightSidesOffsets[i, 0], _y + straightSidesOffsets[i, 1]);
                if (s != null)
                    if (Time.frameCount != s._lastMatchFrame)
                        if (Time.frameCount != s._lastMatchNearFrame)
                        {
                            s._lastMatchNearFrame = Time.frameCount;

                            // The neighbour's block decides first; when it returns true, the
                            // neighbour's OnMatchNear is skipped.
                            if (s._block != null)
                                if (s._block.ProcessMatchNear(nearId))
                                    continue;
                            s.OnMatchNear(nearId);
                        }
            }
        }

        public Chip GetChip()
        {
            if (slotForChip != null)
            {
                return slotForChip.GetChip();
            }

            return null;
        }

        /// <summary>
        /// The result is the chip's LockGravity, so true means gravity is locked; false when there
        /// is no chip or no SlotForChip.
        /// </summary>
        public bool GetChipGravity()
        {
            Chip chip = null;

            if (slotForChip)
            {
                chip = slotForChip.GetChip();
            }

            if (chip != null)
            {
                return chip.LockGravity;
            }

            return false;
        }

        public Block GetBlock()
        {
            return _block;
        }

        public Jelly GetJelly()
        {
            return _jelly;
        }

        public SteelPlate GetSteelPlate()
        {
            return _steelPlate;
        }

        public Obstacle GetObstacle()
        {
            return _obstacle;
        }

        public Collector GetCollector()
        {
            return _collector;
        }

        public Portal GetPortal()
        {
            return _portal;
        }

        public Transporter GetTransporter()
        {
            return _transporter;
        }

        public ColoredItem GetColoredItem()
        {
            var chip = GetChip();
            if (chip)
            {
                // The cast yields null when the chip is not a ColoredItem.
                return chip as ColoredItem;
            }

            return null;
        }

        public LizardHole GetLizardHole()
        {
            return lizardHole;
        }

        public void SetBlock(Block b)
        {
            // Only the reference is stored; MultiBlock sets itself on every covered slot and
            // clears it with null when destroyed.
            _block = b;
        }

        public void SetCollector(Collector c)
        {
            _collector = c;
        }

        public void SetTransporter(Transporter t)
        {
            _transporter = t;
        }

        public void SetJelly(Jelly j)
        {
            _jelly = j;
        }

        public void SetSteelPlate(SteelPlate sp)
        {
            _steelPlate = sp;
        }

        public void SetObstacle(Obstacle o)
        {
            _obstacle = o;
        }

        public void SetPortal(Portal p)
        {
            _portal = p;
        }

        public void SetHoney(bool h)
        {
            honey = h;
        }

        public void SetWater(bool w)
        {
            water = w;
        }

        public void SetWall(Side side, Wall wall)
        {
            switch (side)
            {
                case Side.Left:
                    leftWall = wall;
                    break;
                case Side.Right:
                    rightWall = wall;
                    break;
                case Side.Top:
                    topWall = wall;
                    break;
                case Side.Bottom:
                    bottomWall = wall;
                    break;
            }

            // Every straight side that has a wall gets its link cut both ways: this slot's and the
            // neighbour's mirrored link back.
            foreach (var s in Utils.straightSides)
            {
                if (HasWall(s))
                {
                    if (GetNearSlot(s))
                    {
                        GetNearSlot(s).SetNearSlot(Utils.MirrorSide(s), null);
                    }

                    SetNearSlot(s, null);
                }
            }

            foreach (var s in Utils.slantedSides)
            {
                // A diagonal link is cut only when both of its straight sides are walled; e.g.
                // Left and Top walls cut TopLeft. Each call rechecks all sides, so earlier walls
                // are applied again.
                if (HasWall(Utils.SideHorizontal(s)) && HasWall(Utils.SideVertical(s)))
                {
                    if (GetNearSlot(s))
                    {
                        GetNearSlot(s).SetNearSlot(Utils.MirrorSide(s), null);
                    }

                    SetNearSlot(s, null);
                }
            }
        }

        public void SetLizardHole(LizardHole hole)
        {
            lizardHole = hole;
        }

        private Tween _selectionTweener;

        public void ShowSelection()
        {
            ShowSelection(0, 0);
        }

        public void HideSelection()
        {
            HideSelection(0, 0);
        }

        public void ShowSelection(float duration, float delay)
        {
            if (_selectionTweener != null)
            {
                // Completing the running tween first jumps it to its end. A pending hide then
                // fires its OnComplete and deactivates the object before it is shown again below.
                _selectionTweener.Complete();
            }

            slotIllumination.gameObject.SetActive(true);
            // A zero-duration fade sets alpha to 0 at once, so the fade-in always starts from
            // transparent.
            slotIllumination.DOFade(0, 0);
            _selectionTweener = slotIllumination.DOFade(1, duration).SetDelay(delay);
        }

        public void HideSelection(float duration, float delay)
        {
            if (_selectionTweener != null)
            {
                _selectionTweener.Complete();
            }

            // The fade-out always starts from full alpha; the object is deactivated only when it
            // finishes.
            slotIllumination.DOFade(1, 0);
            _selectionTweener = slotIllumination
                .DOFade(0, duration).SetDelay(delay)
                .OnComplete(() => { slotIllumination.gameObject.SetActive(false); });
        }

        public void OnPointerDown(IHandlerVisitor visitor)
        {
            OnPressDown(visitor);
        }

        public void OnPointerUp(IHandlerVisitor visitor)
        {
            OnPressUp(visitor);
        }

        public void OnPointerClick(IHandlerVisitor visitor)
        {
            // The specific block types are tried before the general Block, so the visitor gets its
            // most specific overload. Without a block, the inherited OnClick handles the click.
            if (_block as Stone != null)
            {
                visitor.OnClick(_block as Stone);
            }
            else if (_block as Flowerbed != null)
            {
                visitor.OnClick(_block as Flowerbed);
            }
            else if (_block as BerriesBush != null)
            {
                visitor.OnClick(_block as BerriesBush);
            }
            else if (_block as MultiBlock != null)
            {
                visitor.OnClick(_block as MultiBlock);
            }
            else if (_block != null)
            {
                visitor.OnClick(_block);
            }
            else
            {
                OnClick(visitor);
            }
        }

        public void OnPointerSwap(IHandlerVisitor visitor, Side swapSide)
        {
            // The same block-type dispatch as OnPointerClick, applied to swaps; a slot without a
            // block falls back to the inherited OnSwap.
            if (_block as Stone != null)
            {
                visitor.OnSwap(_block as Stone, swapSide);
            }
            else if (_block as Flowerbed != null)
            {
                visitor.OnSwap(_block as Flowerbed, swapSide);
            }
            else if (_block as BerriesBush != null)
            {
                visitor.OnSwap(_block as BerriesBush, swapSide);
            }
            else if (_block as MultiBlock != null)
            {
                visitor.OnSwap(_block as MultiBlock, swapSide);
            }
            else if (_block != null)
            {
                visitor.OnSwap(_block, swapSide);
            }
            else
            {
                OnSwap(visitor, swapSide);
            }
        }

        public void OnPointerMove(IHandlerVisitor visitor, Vector3 position)
        {
            OnMove(visitor, position);
        }

        protected override bool DoMatch(MatchInfo info)
        {
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // Any block makes the slot reject the explosion; the false result lets ProcessExplode
            // hand it to the block.
            if (_block != null) return false;
            Chip c = GetChip();
            
            // The steel plate receives the explosion before the chip, whatever the outcome below.
            if (_steelPlate != null) _steelPlate.ProcessExplodeIn(info);
            
            // With a chip present, the chip's result decides; jelly is considered only when the
            // slot is empty.
            if (c != null)
                return c.OnExplode(info);

            return _jelly != null && _jelly.ProcessExplodeIn(info);
        }

        protected override bool DoMatchNear(int nearId)
        {
            Chip c = GetChip();

            // True when there is no chip or the chip is not friable; otherwise the chip's own
            // near-match result decides.
            return c == null || c.friable == false || c.OnMatchNear(nearId);
        }

        protected override void DoFocused()
        {
        }

        protected override void DoUnfocused()
        {
        }

        protected override bool DoPressDown(IHandlerVisitor visitor)
        {
            return true;
        }

        protected override bool DoPressUp(IHandlerVisitor visitor)
        {
            return true;
        }

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            if (GetChip() != null)
                GetChip().OnClick(visitor);
            else
                visitor.OnClick(this, "TapTiles");

            return true;
        }

        protected override bool DoSwap(IHandlerVisitor visitor, Side swapSide)
        {
            if (GetChip() != null)
                GetChip().OnSwap(visitor, swapSide);
            else
                visitor.OnSwap(this, swapSide);
            return true;
        }

        protected override bool DoMove(IHandlerVisitor visitor, Vector3 position)
        {
            return true;
        }
        
        public void DisableBack()
        {
            slotBack.gameObject.SetActive(false);
        }

        public void EnableBack()
        {
            slotBack.gameObject.SetActive(true);
        }

        protected override int GetInstanceLayer()
        {
            if (GetChip())
            {
                return GetChip().GetLayer();
            }
            
            // An empty slot reports layer 20; otherwise the chip's layer is used.
            return 20;
        }

        protected override void SetInstanceLayer(int layer)
        {
            // Setting the layer on an empty slot does nothing.
            if (GetChip()) GetChip().SetLayer(layer);
        }

        // A slot is the bottom of the stack: it sits on no other root.
        public override AbilityRoot GetRoot() { return null; }

        /// <summary>
        /// Attaching a slot to a root is refused: an error is logged and nothing changes.
        /// </summary>
        public override void SetRoot(AbilityRoot root) { Debug.LogErrorFormat("A slot cannot be put on a root. P.S. My name is {0}", transform.name); }

        public bool HasBlock()
        {
            // Counts as blocked with a Block reference, or with a chip that is a BlockChip or a
            // ColorBox.
            return _block != null || slotForChip.GetChip() is BlockChip || slotForChip.GetChip() is ColorBox;
        }

        public bool HasHoney()
        {
            return honey;
        }

        public bool HasWater()
        {
            return water;
        }
    }
}
