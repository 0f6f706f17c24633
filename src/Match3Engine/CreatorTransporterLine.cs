/*
 * Editor visual for one cell of a transporter line. It stores the line id, step and lock flag,
 * shows the step number as text, and colours its sprite from TransporterLinesCore according to the
 * lock state. On Start it passes its slot's current chip back through SetChip, which also sets the
 * slot's gravity flag.
 */
using UnityEngine;
using TMPro;

namespace Match3Engine
{   
    /// <summary>
    /// Клон Transporter
    /// </summary>
    public class CreatorTransporterLine : Immovable
    {
        public int LineId;
        public int LineSubId;
        public int LineStep;
        public Color LineColor;
        public Slot slot;
        public bool Locked;
        public bool Main;
        private float _prevMoveTime;        
        public SpriteRenderer Substrate;
        public TextMeshPro TextArea;
        public Transporter Next;
        public Transporter Prev;

        protected void Awake()
        {
            Substrate = gameObject.GetComponent<SpriteRenderer>();
            TextArea = gameObject.GetComponentInChildren<TextMeshPro>();
        }

        protected void Start()
        {
            // slot must be assigned before Start, for example by SetParams, because it is
            // dereferenced here.
            SetChip(slot.GetChip());
        }

        /// <summary>
        /// When locked is not given, the line starts locked and gets the normal colour.
        /// </summary>
        public void SetParams(int Id, Slot parentSlot, Color color, int step, bool locked = true)
        {
            LineId = Id;
            LineColor = color;
            LineStep = step;
            slot = parentSlot;
            Locked = locked;
            SetColor(Locked);
            TextArea.text = LineStep.ToString();
        }

        public void SetColor(bool locked)
        {
            if (!locked)
            {
                // LineId is 1-based: id 1 reads index 0 of the colour arrays. An unlocked line
                // uses the light colour and a locked line the normal one.
                Substrate.color = TransporterLinesCore.Init.LightLineColors[LineId - 1];
            }
            else {
                Substrate.color = TransporterLinesCore.Init.LineColors[LineId - 1];
            }
        }

        public override void Initialize() { }

        protected void SetChip(Chip chip)
        {
            slot.SetChip(chip);
            // Gravity stays on for an empty slot and for a chip without LockGravity; only a chip
            // with LockGravity turns it off.
            slot.gravity = !chip || (chip && !chip.LockGravity);
        }

        public override Chip GetChip()
        {
            return slot.GetChip();
        }

        private Side GetNeighborSide(Slot s)
        {
            foreach (Side side in Utils.allSides)
            {
                if (slot.GetNearSlot(side) == s) return side;
            }

            return Side.Null;
        }
    }
}
