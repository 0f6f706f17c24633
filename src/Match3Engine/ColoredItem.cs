/*
 * Runs a chip that steps through a list of colors parsed from level data. Each match or explosion
 * advances it to the next color and reports one collected item. A color change animates part by
 * part in a coroutine. While the animation runs, _replacingAccess is false and id is -1. A hit
 * during that time finishes the change at once through ForceChangeColor, which then starts the
 * next change. After the last color the chip fades its parts, removes itself from its slot and
 * raises the bottle-destroy notification.
 */
using Match3Engine.Builder.Resource;
using Match3Engine.Core.Ability;
using System;
using static Match3Engine.Core.Ability.Interact;
using System.Linq;
using UnityEngine;
using Core.InputModule.Handlers;
using Match3Engine.Core.EventSystem;

namespace Match3Engine
{
    public class ColoredItem : Chip
    {
        [SerializeField]
        private SpriteRenderer[] parts;
        /// <summary>
        /// Delay in seconds between recoloring or fading consecutive parts.
        /// </summary>
        private const float TIME_OUT = 0.05f;

        /// <summary>
        /// Position in _colorEnumeration; reaching its length means the chip has no colors left and
        /// is being destroyed.
        /// </summary>
        private int _currentIndex;
        private int _eventCountBorn = 0;
        /// <summary>
        /// True when no color change is animating; ChangeColor clears it and the routines set it
        /// back.
        /// </summary>
        private bool _replacingAccess;
        private int[] _colorEnumeration;
        private ColoredItemResource _resource;
        private Coroutine _changeColorRoutine;


        public int TargetColor { get; private set; }

        /// <summary>
        /// Shows the first color immediately, for example colors "3,1" start as color 3.
        /// </summary>
        public void Initialize(Match3Level.CellData data)
        {
            _eventCountBorn = SessionAssistant.EventCount;
            _replacingAccess = true;
            _currentIndex = 0;
            _colorEnumeration = data.coloredItemTargetColors.Split(',').Select(int.Parse).ToArray();
            _resource = ResourceManager.GetResource<ColoredItemResource>("Match3/ColoredItemResource");
            ForceUpdateColor();
        }

        /// <summary>
        /// Both branches need _currentIndex &lt; length, because IndexOnRange includes its upper
        /// bound. With colors [3, 1], a hit at index 0 animates to color 1, and a hit at index 1
        /// starts destruction. A hit during destruction returns false.
        /// </summary>
        public bool ChangeColor()
        {
            if (_replacingAccess && IndexOnRange(_currentIndex + 1, 0, _colorEnumeration.Length))
            {
                // id stays -1 until the change completes and ChangeColorRoutine or
                // ForceChangeColor restores it to TargetColor.
                id = -1;
                _eventCountBorn = SessionAssistant.EventCount;
                _replacingAccess = !_replacingAccess;
                AudioAssistant.Shot("Flower_color_change");
                if (++_currentIndex < _colorEnumeration.Length)
                {
                    _changeColorRoutine = StartCoroutine(ChangeColorRoutine());

                }
                else
                {
                    StartCoroutine(DestroyFlowerRoutine());
                }
                return true;
            }
            else if (!_replacingAccess && IndexOnRange(_currentIndex + 1, 0, _colorEnumeration.Length))
            {

                // When a hit lands mid-animation, the current change completes immediately and
                // ForceChangeColor starts the next one.
                if (_currentIndex < _colorEnumeration.Length)
                {
                    ForceChangeColor();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        #region MonoBehaviour
        protected override void Awake()
        {
            base.Awake();
            FieldAssistant.main.CacheItem(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _resource = null;
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        #endregion

        #region HANDLERS

        protected override bool DoClick(IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        protected override bool DoMatch(MatchInfo info)
        {
            ChangeColor();
            return true;
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // For example, MovesCount 5 with lastMovesCount 3 sets it to 6. The first once-only
            // explosion then lowers it to 5 and changes color, and later once-only explosions in
            // move 5 find 5 < 5 false and do nothing.
            if (lastMovesCount < SessionAssistant.MovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount + 1; //Assumes one chip be match and explode.
            }

            if (info.isOnce)
            {
                if (SessionAssistant.MovesCount < lastMovesCount)
                {
                    lastMovesCount = SessionAssistant.MovesCount;
                    ChangeColor();
                }
                return true;
            }
            ChangeColor();
            return true;
        }

        #endregion

        private void ForceUpdateColor()
        {
            // Reads the sprite for the current color, then sets id so the chip matches as that
            // color.
            TargetColor = _colorEnumeration[_currentIndex];

            var sprite = _resource.GetSpriteByID(TargetColor);
            id = TargetColor;
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i].sprite = sprite;
            }
        }

        private bool IndexOnRange(int index, int minRange, int maxRange)
        {
            return (index >= minRange && index <= maxRange);
        }

        /// <summary>
        /// The item is collected only after every part has been recolored, so a ForceChangeColor
        /// that stops this routine early still collects exactly once.
        /// </summary>
        private System.Collections.IEnumerator ChangeColorRoutine()
        {
            matching = true;
            TargetColor = _colorEnumeration[_currentIndex];
            var targetSprite = _resource.GetSpriteByID(TargetColor);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i].sprite = targetSprite;
                yield return new WaitForSeconds(TIME_OUT);
            }
            CollectColor();
            matching = false;
            _replacingAccess = true;
            id = TargetColor;
        }

        /// <summary>
        /// Stops any running change animation, applies the current color to all parts at once, and
        /// then calls ChangeColor to advance again.
        /// </summary>
        private void ForceChangeColor()
        {
            if (_changeColorRoutine != null)
            {
                StopCoroutine(_changeColorRoutine);
            }
            TargetColor = _colorEnumeration[_currentIndex];
            var targetSprite = _resource.GetSpriteByID(TargetColor);

            for (int i = 0; i < parts.Length; i++)
            {
                parts[i].sprite = targetSprite;
            }

            CollectColor();
            matching = false;
            _replacingAccess = true;
            id = TargetColor;
            ChangeColor();
        }

        private System.Collections.IEnumerator DestroyFlowerRoutine()
        {
            matching = true;
            CollectColor();
            for (int i = 0; i < parts.Length; i++)
            {
                // Fades each part by setting its alpha to 0, one part every TIME_OUT seconds.
                parts[i].color = new Color(1f, 1f, 1f, 0f);
                yield return new WaitForSeconds(TIME_OUT);
            }
            // The slot is read before ParentRemove so the notification names the slot the chip
            // occupied.
            var sl = parentSlot.slot;
            ParentRemove();
            Destroy(gameObject);
            EventManager.Notify<IColorBottleDestroyHandler>(
                (n) => { n.OnBottleDestroy(sl); }
            );
            matching = false;
        }

        private void CollectColor()
        {
            var _collectLevelLogic = SessionAssistant.logic;
            var param = new CollectItemData
            {
                id = 1001,
                item = transform,
                bornPos = transform.position,
                prefabName = "EnergyCollectEffect",
            };
            _collectLevelLogic.Collect(param);
        }
    }
}
