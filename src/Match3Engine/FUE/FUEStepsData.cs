/*
 * Serializable tutorial step data describing where a popup and highlight mask should appear and
 * which board or UI targets a step points at. The abstract base holds popup text, positions and
 * mask settings, and it computes a mask scale from the field camera and the canvas size.
 * Single-target steps override GetPosition to read one point from a UI element, an anchor or a
 * serialized value. Multi-target steps clear a shared positions list, fill it by scanning board
 * slots, chips or scene objects, and then call the base GetPositions, which maps each point
 * through FieldCamera and returns a fresh list. The data reads runtime singletons, so each query
 * reflects whatever board and UI exist at call time.
 */
using System.Collections.Generic;
using UnityEngine;
using Tournaments.UI;

namespace Match3Engine.FUE {
    #region Step data

    /// <summary>
    /// Root of every step type: each step carries its own popup key, shown and hidden popup
    /// positions, and a mask configuration.
    /// </summary>
    [System.Serializable]
    public abstract class FUEBaseStepData
    {
        public string popupTextKey;
        public List<Vector2> popupShownPositions;
        public Vector2 popupHidePositions;
        public FUEMaskProperties maskProperties;
        const float SLOT_SIZE = 135f;

        /// <summary>
        /// Scale to apply to the mask so it matches one on-screen slot. The screen distance between
        /// two points a slot offset apart is converted into canvas units, then divided by a
        /// 135-unit reference slot. For example, a 270 px distance at a canvas/screen ratio of 0.5
        /// gives 135 / 135 = 1. Only the horizontal ratio is used.
        /// </summary>
        public virtual float GetScale()
        {
            // Projecting world X = slotOffset and the world origin gives the on-screen pixel width
            // of exactly one slot.
            Vector3 screenSlotFirstRightPosition = FieldCamera.WorldToScreenPoint(Vector3.right * FieldAssistant.main.slotOffset);
            Vector3 screenSlotFirstLeftPositiom = FieldCamera.WorldToScreenPoint(Vector3.zero);
            float screenSlotDistance = Vector3.Distance(screenSlotFirstRightPosition, screenSlotFirstLeftPositiom);

            // The canvas root's sizeDelta is taken as the canvas size in canvas units; if the
            // transform is not a RectTransform, the cast yields null and the next line throws.
            var rectTransform = MonoSingleton<UIMainController>.Instance.transform as RectTransform;
            Vector2 realResolution = rectTransform.sizeDelta;
            var ratio = new Vector2(realResolution.x / Screen.width, realResolution.y / Screen.height);
            var ratioX = ratio.x;
            return screenSlotDistance * ratioX / SLOT_SIZE;
        }
    }

    [System.Serializable]
    public class FUEMaskProperties
    {
        public bool isOn;
        public Sprite sprite;

        /// <summary>
        /// Not serialized: position and scale are set at runtime for each step.
        /// </summary>
        [System.NonSerialized]
        public Vector2 position;
        public Vector2 size;

        /// <summary>
        /// Slice is passed as the border argument of Sprite.Create, which reads it as left, bottom,
        /// right and top in pixels.
        /// </summary>
        public Vector4 slice;
        public Vector2 pivot;
        [System.NonSerialized]
        public Vector2 scale;

        /// <summary>
        /// AdditionalScale is serialized and kept apart from the runtime scale, so a configured
        /// extra factor survives when scale is recomputed.
        /// </summary>
        public Vector2 additionalScale;

        public bool flipXY;
        public bool mirrorX;
        public bool mirrorY;
        public float opacity;
        public bool isClickable;

        /// <summary>
        /// The explicit parameterless constructor is needed because declaring the copy constructor
        /// removes the implicit default one.
        /// </summary>
        public FUEMaskProperties() { }

        /// <summary>
        /// Copies every field. When slice borders are set, a new sprite carrying those borders
        /// replaces the copied reference so that sliced drawing works. This requires copied.sprite
        /// to be non-null.
        /// </summary>
        public FUEMaskProperties(FUEMaskProperties copied)
        {
            // Position and scale are copied even though they are not serialized, so a copy made at
            // runtime keeps the current runtime values.
            isOn = copied.isOn;
            position = copied.position;
            size = copied.size;
            pivot = copied.pivot;
            scale = copied.scale;
            flipXY = copied.flipXY;
            mirrorX = copied.mirrorX;
            mirrorY = copied.mirrorY;
            opacity = copied.opacity;
            slice = copied.slice;
            // This assignment is overwritten by one of the two branches below.
            sprite = copied.sprite;
            additionalScale = copied.additionalScale;
            isClickable = copied.isClickable;

            // A zero slice means a simple image, so the original sprite is shared.
            if (slice != Vector4.zero)
            {
                Sprite s = copied.sprite;
                // Every copy with nonzero borders allocates a new Sprite on the same texture,
                // using extrude 1 and a FullRect mesh, which sliced drawing needs.
                sprite = Sprite.Create(s.texture, s.rect, s.pivot, s.pixelsPerUnit, 1, SpriteMeshType.FullRect, slice);
            }
            else
            {
                sprite = copied.sprite;
            }
        }
    }

    /// <summary>
    /// Single target taken from the play button of the out-of-moves window, looked up by the window
    /// name "OutOfMoves".
    /// </summary>
    [System.Serializable]
    public class FUERefillMovesStepData : FUESearchItemStepData
    {
        public override Vector2 GetPosition()
        {
            UIOutOfMovesWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
            RectTransform rectTransform = window.PlayButtonTransform;
            // The RectTransform's world position is returned, and the implicit Vector3 to Vector2
            // conversion drops z.
            return rectTransform.position;
        }
    }

    [System.Serializable]
    public class FUESearchAnchorStepData : FUESearchItemStepData
    {
        public string AnchorId;

        public override Vector2 GetPosition()
        {
            // The anchor controller resolves AnchorId, so the step only names a target and holds
            // no coordinates.
            return MonoSingleton<UIMainController>.Instance.anchorController.GetPosition(AnchorId);
        }
    }

    [System.Serializable]
    public class FUESearchBoosterPanelStepData : FUESearchItemStepData
    {
        public bool deselectBooster;

        public override Vector2 GetPosition()
        {
            // Transforming the rect's local center to world space gives the visual middle of the
            // booster panel, even when its pivot is not centered.
            var rectTransform = MonoSingleton<HUDController>.Instance.BoosterPanelTrans.TargetElement;
            var rect = rectTransform.rect;
            return rectTransform.TransformPoint(rect.center);
        }
    }

    [System.Serializable]
    public class FUESearchBushesStepData : FUESearchStepData
    {
        /// <summary>
        /// Collects the world positions of slots whose block is a berries bush. The base call then
        /// converts them.
        /// </summary>
        public override List<Vector2> GetPositions()
        {
            // The list is reused between calls, so without this clear the results of earlier
            // queries would accumulate.
            positions.Clear();
            // The type check is false for a null block, so empty slots are skipped.
            List<Slot> slots = FieldAssistant.main.allSlots.FindAll(x => x.GetBlock() is BerriesBush);
            for (int i = 0; i < slots.Count; i++)
            {
                positions.Add(slots[i].transform.position);
            }
            return base.GetPositions();
        }
    }

    [System.Serializable]
    public class FUESearchByChipStepData : FUESearchStepData
    {
        public int idChip;
        public override List<Vector2> GetPositions()
        {
            positions.Clear();
            // Every chip on the board with a matching id contributes its position, so several
            // same-colored chips give several targets.
            List<Chip> searchChips = FieldAssistant.main.allChips.FindAll(x => x.id == idChip);
            for (int i = 0; i < searchChips.Count; i++)
            {
                positions.Add(searchChips[i].transform.position);
            }
            return base.GetPositions();
        }
    }

    [System.Serializable]
    public class FUESearchEnergyBarStepData : FUESearchItemStepData
    {
        public override Vector2 GetPosition()
        {
            // This uses the same center-of-rect approach, applied to the rainbow element of the
            // energy bar slider.
            var rectTransform = MonoSingleton<HUDController>.Instance.EnergyBarSlider.rainbow;
            var rect = rectTransform.rect;
            return rectTransform.TransformPoint(rect.center);
        }
    }

    [System.Serializable]
    public class FUESearchItemsImmovableStepData : FUESearchStepData
    {
        public int immovableId;
        public override List<Vector2> GetPositions()
        {
            positions.Clear();
            // Scans every Immovable in the scene. Positions are de-duplicated, so a multi-slot
            // object that reports the same position is added only once.
            foreach (Immovable immovable in GameObject.FindObjectsOfType<Immovable>())
            {
                // Unity's bool conversion skips destroyed objects that are still returned as
                // references.
                if(immovable)
                {
                    if(immovable.id == immovableId)
                    {
                        var pos = immovable.transform.position;
                        // Pos is converted to Vector2 before Contains runs, so two objects that
                        // differ only in z count as duplicates, and Vector2.Equals compares the
                        // components exactly.
                        if(!positions.Contains(pos))
                        {
                            positions.Add(pos);
                        }
                    }
                }
            }
            return base.GetPositions();
        }
    }

    /// <summary>
    /// Abstract base for steps that aim at one point rather than a list of board positions.
    /// </summary>
    [System.Serializable]
    public abstract class FUESearchItemStepData : FUEWithAdditionalItemsStepData
    {
        public abstract Vector2 GetPosition();
    }

    [System.Serializable]
    public class FUESearchLawnmoverStepData : FUESearchStepData
    {
        public override List<Vector2> GetPositions()
        {
            positions.Clear();
            // This predicate always returns false, so the list is always empty.
            List<Slot> slots = FieldAssistant.main.allSlots.FindAll(x => { var block = x.GetBlock(); return false; });
            for (int i = 0; i < slots.Count; i++)
            {
                positions.Add(slots[i].transform.position);
            }
            return base.GetPositions();
        }
    }

    [System.Serializable]
    public class FUESearchMovesCountStepData : FUESearchItemStepData
    {
        public override Vector2 GetPosition()
        {
            // The target is the center of the moves counter label in the HUD progress panel.
            var rectTransform = MonoSingleton<HUDController>.Instance.ProgressPanel.MovesCountLabel.rectTransform;
            var rect = rectTransform.rect;
            return rectTransform.TransformPoint(rect.center);
        }
    }

    [System.Serializable]
    public class FUESearchPortalsStepData : FUESearchStepData
    {
        /// <summary>
        /// A true value selects input portals and a false value selects output portals.
        /// </summary>
        public bool isInput;
        public override List<Vector2> GetPositions()
        {
            positions.Clear();
            // Only slots with a portal whose input/output direction matches isInput are collected.
            List<Slot> slots = FieldAssistant.main.allSlots.FindAll(x => x.GetPortal() != null && x.GetPortal().isInput == isInput);
            for (int i = 0; i < slots.Count; i++)
            {
                positions.Add(slots[i].transform.position);
            }
            return base.GetPositions();
        }
    }

    [System.Serializable]
    public class FUESearchShellStepData : FUESearchStepData
    {
        public int power;

        public override List<Vector2> GetPositions()
        {
            positions.Clear();
            // Only ice abilities whose Power equals the configured power are matched, for example
            // power 2 selects only slots with a level-2 ice layer.
            List<Slot> slots = FieldAssistant.main.allSlots.FindAll(x => x.GetAbility<Abilities.IceAbility>() != null && x.GetAbility<Abilities.IceAbility>().Power == power);
            for (int i = 0; i < slots.Count; i++)
            {
                positions.Add(slots[i].transform.position);
            }
            return base.GetPositions();
        }
    }

    [System.Serializable]
    public class FUESearchSlotItemStepData : FUESearchItemStepData
    {
        /// <summary>
        /// Serialized but not public, so the value is set in the inspector and returned as stored,
        /// without any camera conversion.
        /// </summary>
        [SerializeField]
        protected Vector2 slotPosition;
        public override Vector2 GetPosition()
        {
            return slotPosition;
        }
    }

    /// <summary>
    /// Subclasses fill positions with world coordinates before calling the base method. The base
    /// method passes each one through FieldCamera.ScreenToWorldPoint and returns a new list. The
    /// positions list is reused between calls.
    /// </summary>
    public abstract class FUESearchStepData : FUEWithAdditionalItemsStepData
    {
        public Vector2 arrowPivot;
        public Vector3 arrowRotation;

        /// <summary>
        /// The list is protected and not marked for serialization, so Unity keeps it out of the
        /// asset, and every subclass fills this same instance.
        /// </summary>
        protected List<Vector2> positions = new List<Vector2>();
        public virtual List<Vector2> GetPositions()
        {
            // A new list is built on each call, so a caller may keep the result while the next
            // call refills positions.
            List<Vector2> worldPositions = new List<Vector2>();
            for (int i = 0; i < positions.Count; i++)
            {
                // The Vector3 result is narrowed to Vector2 when added, so depth is dropped.
                Vector3 worldPosition = FieldCamera.ScreenToWorldPoint(positions[i]);
                worldPositions.Add(worldPosition);
            }

            return worldPositions;
        }
    }

    [System.Serializable]
    public class FUESearchStonesStepData : FUESearchStepData
    {
        public override List<Vector2> GetPositions()
        {
            positions.Clear();
            // Slots holding a Stone block are collected in allSlots order.
            List<Slot> slots = FieldAssistant.main.allSlots.FindAll(x => x.GetBlock() is Stone);
            for (int i = 0; i < slots.Count; i++)
            {
                positions.Add(slots[i].transform.position);
            }
            return base.GetPositions();
        }
    }

    [System.Serializable]
    public class FUESearchTaskPanelStepData : FUESearchItemStepData
    {
        public int id;

        public override Vector2 GetPosition()
        {
            // A missing collect-panel entry is logged with the level context and falls back to the
            // origin instead of throwing.
            try
            {
                // The method returns a nullable value; .Value throws when it is null, and the
                // catch below handles that, along with any other exception from the lookup.
                return HUDController.GetCollectPanelSlotPos(id).Value;
            }
            catch
            {
                // The logged message names the match-3 type, the level key, the current level and
                // the requested id, so the faulty configuration can be found.
                var error = $"{LevelLoadController.Match3Type} {LevelLoadController.LevelKey} {LevelLoadController.CurrentLevel} " +
                    $"FUESearchTaskPanelStepData.GetPosition() of id: {id}";
                Debug.LogException(new System.Exception(error));
                return Vector2.zero;
            }
        }
    }

    [System.Serializable]
    public class FUESearchTaskTournamentScoresStepData : FUESearchItemStepData
    {
        public override Vector2 GetPosition()
        {
            UIMatch3Window window = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3Window>("Match3Window");
            // The target is the tournament task sub-panel inside the main match-3 window, and its
            // rect center is converted to world space.
            var taskBarSubPart = window.GetChildWindow<UITournamentTaskPanelSubPart>();
            RectTransform rectTransform = taskBarSubPart.transform as RectTransform;
            return rectTransform.TransformPoint(rectTransform.rect.center);
        }
    }

    [System.Serializable]
    public class FUESearchWallsStepData : FUESearchStepData
    {
        /// <summary>
        /// All four flags take part in the match, so all false selects only slots with no walls at
        /// all.
        /// </summary>
        public bool rightWall;
        public bool leftWall;
        public bool topWall;
        public bool bottomWall;

        public override List<Vector2> GetPositions()
        {
            positions.Clear();
            // Walls must match on all four sides exactly, so a false flag requires that side to
            // have no wall.
            List<Slot> slots = FieldAssistant.main.allSlots.FindAll(x => x.HasWall(Side.Right) == rightWall &&
            x.HasWall(Side.Left) == leftWall &&
            x.HasWall(Side.Top) == topWall &&
            x.HasWall(Side.Bottom) == bottomWall);
            for (int i = 0; i < slots.Count; i++)
            {
                positions.Add(slots[i].transform.position);
            }
            return base.GetPositions();
        }
    }

    [System.Serializable]
    public class FUESearchWinTournamentScoresStepData : FUESearchItemStepData
    {
        public override Vector2 GetPosition()
        {
            UILevelCompleteWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
            // The target is the event child window of the level-complete window, found by type.
            var eventWindow = window.GetChildWindow<UIEventWindow>();
            RectTransform rectTransform = eventWindow.transform as RectTransform;
            return rectTransform.TransformPoint(rectTransform.rect.center);
        }
    }

    /// <summary>
    /// A step with only a popup and mask, with no extra items and no target search.
    /// </summary>
    [System.Serializable]
    public class FUESimpleStepData : FUEBaseStepData
    {
    }

    /// <summary>
    /// Concrete form of the additional-items base, adding no search logic.
    /// </summary>
    [System.Serializable]
    public class FUESimpleWithAdditionalItemsStepData : FUEWithAdditionalItemsStepData
    {
    }

    [System.Serializable]
    public class FUESlotStepData : FUEWithAdditionalItemsStepData
    {
        /// <summary>
        /// Slot coordinates are plain serialized data and are neither converted nor validated here.
        /// </summary>
        public Vector2 centerSlot;

        public Vector2 nearSlot;
        public List<Vector2> availSlots;
    }

    [System.Serializable]
    public abstract class FUEWithAdditionalItemsStepData : FUEBaseStepData
    {
        public List<GameObject> popupAdditionalIcons;
        /// <summary>
        /// These two lists start empty rather than null, while popupAdditionalIcons has no
        /// initializer and is null until it is assigned or serialized.
        /// </summary>
        public List<AdditionalItem> additionalItems = new List<AdditionalItem>();
        public List<Vector2> additionalItemsOffset = new List<Vector2>();
    }

    #endregion
}
