/*
 * A 2x2 box chip made of one main part and up to three secondary parts in the neighbouring slots.
 * The main part is set up through Initialize once it sits in its slot: it creates the other parts,
 * shows the form and coloured sectors for the given colours, and bans all its slots in the
 * BlacklistModule on session start. Secondary parts hide their art and forward nearby matches to
 * the main part, where a match of a sector's colour disables that sector. When no sector is left,
 * ExplosionRoutine explodes every field slot outward from the box, and RemoveBox then unbans the
 * slots and destroys all parts.
 */
using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Core.EventSystem;
using Match3Engine.Extension;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class ExplodingBox : Chip
    {
        public GameObject[] boxForms;
        public List<ExplodingBoxSectorList> sectorsList;
        public List<Material> sectorMaterials;
        public List<Material> speakerMaterials;

        protected ExplodingBox mainPart;
        protected List<ExplodingBox> otherParts;
        /// <summary>
        /// Holds the remaining sectors keyed by colour id; an entry is removed once a match of that
        /// colour disables it.
        /// </summary>
        protected Dictionary<int, ExplodingBoxSector> activeSectors;

        protected const string _explodingAnimationName = "ExplodingBoxDestroy";

        public bool IsMain { get; private set; }

        public void Initialize(int[] colors)
        {
            // Initialize needs parentSlot to be set, because SetOtherParts and OnSessionStart read
            // parentSlot.slot.
            FieldAssistant.main.CacheItem(this);
            IsMain = true;
            otherParts = new List<ExplodingBox>();
            SetOtherParts();
            SetSectors(colors);
            artRoot.SetActive(true);
            SessionAssistant.OnSessionStart += OnSessionStart;
        }

        public void SetBaseSettings(ExplodingBox _mainPart)
        {
            mainPart = _mainPart;
            artRoot.SetActive(false);
        }

        void SetOtherParts()
        {
            // Visits x and x+1 with y and y-1, the four cells of the box; the main slot is
            // skipped, so at most three secondary parts are created.
            for (int x = 0; x < 2; x++)
            {
                for (int y = 0; y > -2; y--)
                {
                    Slot tempSlot = FieldAssistant.main.GetSlot(parentSlot.slot.X + x, parentSlot.slot.Y + y);
                    if (tempSlot == parentSlot.slot) continue;
                    if (tempSlot != null)
                    {
                        ExplodingBox box = ContentAssistant.main.GetItem<ExplodingBox>("ExplodingBox", Vector3.zero);
                        box.name = "ExplodingBox";
                        box.SetBaseSettings(this);
                        tempSlot.SetChip(box);
                        otherParts.Add(box);
                    }
                    else
                    {
                        Debug.Log("Slot_" + (parentSlot.slot.X + x) + "_" + (parentSlot.slot.Y + y) + " is null, cant set exploding box");
                        // A missing slot stops the setup at that point, keeping only the parts
                        // already placed.
                        return;
                    }
                }
            }
        }

        void SetSectors(int[] colors)
        {
            activeSectors = new Dictionary<int, ExplodingBoxSector>();
            int selectedFormIndex = 0;

            // 4, 5 or 6 colours pick forms 0, 1 or 2; any other count keeps form 0.
            switch (colors.Length)
            {
                case 4:
                    selectedFormIndex = 0;
                    break;
                case 5:
                    selectedFormIndex = 1;
                    break;
                case 6:
                    selectedFormIndex = 2;
                    break;
            }
            SetForm(selectedFormIndex);
            int index;
            for (int i = 0; i < colors.Length; i++)
            {
                // Colour ids are clamped to 0..6 only for picking materials, while the dictionary
                // key stays the raw id. Colours must be distinct, because Dictionary.Add throws on
                // a repeated key, and sector i must exist in the chosen form.
                index = Mathf.Clamp(colors[i], 0, 6);
                sectorsList[selectedFormIndex].sectors[i].Initialize(sectorMaterials[index], speakerMaterials[index]);
                activeSectors.Add(colors[i], sectorsList[selectedFormIndex].sectors[i]);
            }
        }

        void SetForm(int colorIndex)
        {
            for (int i = 0; i < boxForms.Length; i++)
                boxForms[i].SetActive(false);
            boxForms[colorIndex].SetActive(true);
        }

        protected override bool DoExplode(ExplosionInfo info)
        {
            // The box ignores explosions and is removed only when its sectors are used up.
            return false;
        }

        protected override bool DoMatchNear(int nearId)
        {
            if (IsMain)
            {
                Attack(nearId);
                return true;
            }
            // Secondary parts delegate to the main part, so a match next to any cell of the box
            // counts.
            return mainPart.DoMatchNear(nearId);
        }

        void Attack(int nearId)
        {
            if (activeSectors.Count <= 0) return;
            // Only the first sector with this colour is removed, and the loop breaks right after
            // the removal because changing a dictionary invalidates its running enumerator; a
            // colour with no sector changes nothing.
            foreach (var item in activeSectors)
            {
                if (item.Key == nearId)
                {
                    item.Value.DisableSector();
                    activeSectors.Remove(item.Key);
                    break;
                }
            }

            if (activeSectors.Count <= 0)
            {
                StartCoroutine(ExplosionRoutine());
            }
        }

        IEnumerator ExplosionRoutine()
        {
            var slotA = this.parentSlot.slot;
            var slotB = FieldAssistant.main.GetSlot(this.parentSlot.slot.x + 1, parentSlot.slot.y);

            Vector2 center = new Vector2((slotA.x + slotB.x) / 2, (slotA.y + slotB.y) / 2);

            var slots = new List<Slot>(FieldAssistant.main.allSlots);

            // Slots are ordered by squared distance to the box centre, nearest first, so the fire
            // spreads outward; with centre (3, 4), slot (4, 4) scores 1 and slot (5, 4) scores 4.
            slots.Sort((sA, sB) =>
            {
                return (int)(Mathf.Pow(sA.x - center.x, 2) + Mathf.Pow(sA.y - center.y, 2) - (Mathf.Pow(sB.x - center.x, 2) + Mathf.Pow(sB.y - center.y, 2)));
            }
                );

            // These counters stay raised for the whole routine and are lowered only after
            // RemoveBox.
            SessionAssistant.EventCount++;
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;

            yield return new WaitForSeconds(0.4f);
            animController.PlayAnimation(_explodingAnimationName, false);
            yield return new WaitForSeconds(0.37f);
            AudioAssistant.Shot(Constants.BombCrushSounds[3]);

            var effectPosition = slotA.transform.position;

            effectPosition.x += FieldAssistant.main.slotOffset / 2f;
            effectPosition.y -= FieldAssistant.main.slotOffset / 2f;
            int count = 0;
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].ProcessExplode(new ExplosionInfo(Explosion.Fire));

                // count reaches 11 before it is reset, so the routine yields one frame after every
                // 11 slots.
                if (++count > 10)
                {
                    count = 0;
                    yield return 0;
                }
            }
            yield return null;

            yield return new WaitForSeconds(0.3f);

            // Object.Destroy takes effect at the end of the frame, so the counters below are still
            // lowered.
            RemoveBox();

            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;
        }


        void RemoveBox()
        {
            BlacklistModule bm = SessionAssistant.logic.GetMatch3MiniLogic<BlacklistModule>();
            for (int i = 0; i < otherParts.Count; i++)
            {
                // Each secondary part is flagged as being destroyed and has its slot unbanned
                // before it is destroyed; the main slot is unbanned last.
                otherParts[i].destroing = true;
                bm.Unban(otherParts[i].parentSlot.slot);
                Destroy(otherParts[i].gameObject);
            }
            bm.Unban(this.parentSlot.slot);
            Destroy(gameObject);
        }

        protected override void OnDestroy()
        {
            SessionAssistant.OnSessionStart -= OnSessionStart;
            BaseDestroy();
        }

        private void BaseDestroy()
        {
            destroing = true;
            FieldAssistant.main.RemoveCachedItem(this);
            EventManager.Notify((IBlockDestroyEventHandler n) => n.OnBlockDestroy(parentSlot.slot));
            EventManager.Notify((IJellyEventHandler n) => n.OnChipDestroy(parentSlot.slot));
            Animating(false);

            if (move)
                SessionAssistant.main.gravity--;

            FieldAssistant.main.allChips.Remove(this);

            SessionAssistant.OnEventCountWasChanged -= StopFlashing;

            ChipSet.OnDestroy(this);
        }

        protected override bool DoClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            visitor.OnClick(this);
            return true;
        }

        private void OnSessionStart()
        {
            BlacklistModule bm = SessionAssistant.logic.GetMatch3MiniLogic<BlacklistModule>();
            bm.Ban(parentSlot.slot);
            for (int i = 0; i < otherParts.Count; i++)
            {
                bm.Ban(otherParts[i].parentSlot.slot);
            }
            // The handler is removed before subscribing, so only one stays registered.
            SessionAssistant.OnSessionStart -= OnSessionStart;
            SessionAssistant.OnSessionStart += OnSessionStart;
        }
    }
}
