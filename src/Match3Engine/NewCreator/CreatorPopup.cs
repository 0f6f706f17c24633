/*
 * Editor window for one LevelData. It lays a grid of CreatorSlot objects over the field that
 * FieldAssistant.main builds, and applies the selected CellTool's main or alternate action to the
 * clicked cell. Snapshots go into a FieldUndoPool created with size 127. OpenData starts a new
 * history whenever the data object changes, then rebuilds both the field and the grid. After each
 * cell action, a snapshot is added unless the action is IWithoutUndo, and the field is reloaded
 * unless it is IWithoutReload. Undo and Redo restore levelData, then refresh the field, the
 * buttons and the overlays.
 */
using DG.Tweening;
using Match3Level;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator {
    public class CreatorPopup : UIPopupWindow {
        public const string NAME = "CreatorPopup";

        [HeaderAttribute(NAME)]
        public RectTransform slotsRoot;
        public CreatorSlot slotTemplate;

        [Space]
        public Match3Level.LevelData targetData;

        [Space]
        public RectTransform selectedToolDisplay;
        private RectTransform selectedToolArt;
        public TMP_Text selectedToolTooltip;

        [Expanded]
        public CellTool selectedTool;

        [Space]
        public InspectPopup inspectPopup;

        [Space]
        public Button undoButton;
        public Button redoButton;

        [Space]
        public GameObject closeButton;

        [Space]
        public CreatorTool rootTool;
        public RectTransform toolsRoot;

        private List<CreatorSlot> slots = new List<CreatorSlot>();
        private FieldUndoPool fieldUndo = new FieldUndoPool(127);
        public bool UiAlt { get; set; }
        /// <summary>
        /// Holding the right mouse button counts as Alt, so right-button dragging through
        /// OnSlotPointerEntered applies the alternate action.
        /// </summary>
        public bool Alt {
            get {
                return Input.GetKey(KeyCode.LeftAlt) || Input.GetMouseButton(1) || UiAlt;
            }
        }

        protected override void CreateWindow() {
            base.CreateWindow();
            rootTool.Init(toolsRoot);
        }

        public override void OpenWindow() {
            base.OpenWindow();

            if (targetData != null) {
                OpenData(targetData);
            }
        }
        public void ShowCloseButton() {
            closeButton.gameObject.SetActive(true);
        }

        public void OpenData(Match3Level.LevelData targetData) {
            // Reopening the same object keeps its history. A different object starts a new history
            // whose first entry is its current state.
            if (this.targetData != targetData) {
                this.targetData = targetData;
                fieldUndo.Reset();
                fieldUndo.Add(targetData);
            }

            // A failure while building the field is only logged. The grid is still rebuilt from
            // whatever field FieldAssistant.main now holds.
            try {
                ReloadField();
            } catch (Exception e) {
                Debug.LogException(e);
            }

            DestroyGrid();
            GenerateGrid();
            UndoButtonsUpdate();
        }

        protected void SlotClick(CreatorSlot slot) {
            int x = slot.x;
            int y = slot.y;

            if (selectedTool == null) {
                return;
            }
            BaseAction action = (Alt) ? selectedTool.AltAction : selectedTool.MainAction;
            if (action == null) {
                return;
            }

            // Actions that are not ICellAction are skipped, but the overlay below is still
            // refreshed.
            if (action is ICellAction) {
                (action as ICellAction).SetTarget(targetData, x, y);
                action.DoAction();
                if (!(action is IWithoutUndo)) {
                    fieldUndo.Add(targetData);
                }
                if (!(action is IWithoutReload)) {
                    UndoButtonsUpdate();
                    ReloadField();
                }
            }
            // Refreshing just this slot also covers IWithoutReload actions, which skip the full
            // reload.
            slot.overlay.UpdateOverlay(targetData.levelData[slot.x, slot.y]);
        }

        public void OnSlotClick(CreatorSlot slot) {
            // While any touch is active, clicks are dropped.
            if (Input.touchCount > 0) {
                return;
            }
            SlotClick(slot);
        }
        public void OnSlotPointerEntered(CreatorSlot slot) {
            // Dragging with either mouse button held applies the tool to every slot the pointer
            // enters.
            if (Input.GetMouseButton(1) || Input.GetMouseButton(0)) {
                SlotClick(slot);
            }
        }

        /// <summary>
        /// Slots are stored column by column, as GenerateGrid creates them. Example: with height 8,
        /// cell (2, 3) is at index 3 + 8 * 2 = 19. levelData.height must match the height of the
        /// field that built the grid.
        /// </summary>
        public CreatorSlot GetSlot(int x, int y) {
            int height = targetData.levelData.height;
            return slots[y + (height * x)];
        }
        public void UpdateOverlay(int x, int y) {
            var slot = GetSlot(x, y);
            slot.overlay.UpdateOverlay(targetData.levelData[slot.x, slot.y]);
        }

        /// <summary>
        /// Records a snapshot of targetData after a change made outside SlotClick, then refreshes
        /// the buttons and the field.
        /// </summary>
        public void RegisterAction() {
            fieldUndo.Add(targetData);
            UndoButtonsUpdate();
            ReloadField();
        }
        public void Undo() {
            bool result = fieldUndo.Undo();
            if (result) {
                ReloadField();
            }
            UndoButtonsUpdate();

            // Overlays are refreshed even when there was nothing to undo.
            UpdateOverlay();
        }
        public void Redo() {
            bool result = fieldUndo.Redo();
            if (result) {
                ReloadField();
            }
            UndoButtonsUpdate();

            UpdateOverlay();
        }
        public void UndoButtonsUpdate() {
            undoButton.interactable = fieldUndo.UndoAvailable;
            redoButton.interactable = fieldUndo.RedoAvailable;
        }

        public void SetCellTool(CellTool tool) {
            if (selectedTool != null) {
                // The previous tool is notified before it is replaced.
                selectedTool.OnDeselect();
            }
            selectedTool = tool;

            if (selectedToolArt != null) {
                Destroy(selectedToolArt.gameObject);
            }
            selectedToolArt = selectedTool.art.InstantiateClone(selectedTool.art, selectedToolDisplay, Sibling.SetAsLastSibling);
            selectedToolTooltip.text = selectedTool.tooltip;
        }
        public void ReloadField() {
            // Undo and Redo replace targetData.levelData with a new clone, so the field has to be
            // rebuilt from it.
            FieldAssistant.main.CreateField(targetData.levelData);
        }
        public void GenerateGrid() {
            int width = FieldAssistant.main.field.width;
            int height = FieldAssistant.main.field.height;
            float offset = FieldAssistant.main.slotOffset;

            for (int x = 0; x < width; x++) {
                for (int y = 0; y < height; y++) {
                    var slot = GameObject.Instantiate<CreatorSlot>(slotTemplate, slotsRoot);
                    slots.Add(slot);

                    // This centers the grid on the origin, with y = 0 at the top. Example: with
                    // width 3 and offset 1, x = 0 gives -1, x = 1 gives 0 and x = 2 gives +1. With
                    // height 3, y = 0 gives +1.
                    var newPosition = new Vector3(-offset * ((0.5f) * (width - 1) - x), offset * ((0.5f) * (height - 1) - y), 0);
                    slot.transform.position = newPosition;

                    slot.Init(x, y);
                }
            }

            UpdateOverlay();
        }
        public void Overlay(bool state) {
            if (state) {
                UpdateOverlay();
            } else {
                HideOverlay();
            }
        }
        public void HideOverlay() {
            foreach (var slot in slots) {
                slot.overlay.HideAll();
            }
        }
        public void UpdateOverlay() {
            foreach (var slot in slots) {
                slot.overlay.UpdateOverlay(targetData.levelData[slot.x, slot.y]);
            }
        }
        public void DestroyGrid() {
            // Destroying every slot and then clearing the list keeps GetSlot indices from pointing
            // at destroyed slots.
            for (int i = 0; i < slots.Count; i++) {
                GameObject.Destroy(slots[i].gameObject);
            }
            slots.Clear();
        }
    }
}
