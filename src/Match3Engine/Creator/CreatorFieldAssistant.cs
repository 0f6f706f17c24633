using System;
using System.Collections.Generic;
using Match3Level;
using UnityEngine;

namespace Match3Engine.Creator
{
    /// <summary>
    /// The field of the old level editor scene. It builds the board of a level read from
    /// StreamingAssets, lets the editor actions change it (cells in field.slots, chip colours in
    /// field.chips as colour + 1, 0 or less for a random chip, plus portals, gnomes and transporter
    /// lines) and writes it back. currentLevel is the level the editor hands to the tester scene;
    /// -1 means the game is played normally.
    /// </summary>
    public class CreatorFieldAssistant : FieldAssistant
    {
        /// <summary>
        /// One cell of a transporter line drawn in the editor: the line id (0 for none), the cell's
        /// step along the line, its slot and whether the line is locked.
        /// </summary>
        public struct TransportLine
        {
            public int id;
            public int step;
            public Slot slot;
            public bool locked;

            public TransportLine(int id, int step, Slot slot, bool locked)
            {
                this.id = id;
                this.step = step;
                this.slot = slot;
                this.locked = locked;
            }
        }

        public static int currentLevel = -1;

        public new static CreatorFieldAssistant main;

        /// <summary>
        /// Before a save: the editor panels copy their values into the level data.
        /// </summary>
        public static event Action<FieldData> OnPreSaveField;
        /// <summary>
        /// After a load: the editor panels show the values of the level data.
        /// </summary>
        public static event Action<FieldData> OnLoadField;

        /// <summary>
        /// Set by every edit; cleared by a load or a save.
        /// </summary>
        [HideInInspector] public bool Ischanged;
        /// <summary>
        /// The highest portal pair number in use; a new pair takes the next one.
        /// </summary>
        [HideInInspector] public int portalsKey;
        public TransportLine[,] transporterLines;
        public List<Gnome> allGnomes = new List<Gnome>();

        protected override void Awake()
        {
            base.Awake();
            main = this;
        }

        public void LoadLevel(int level)
        {
            CreateField(LevelLoadController.GetCreatorFieldData(level));
        }

        public override void CreateField(FieldData data)
        {
            base.CreateField(data);

            transporterLines = new TransportLine[field.width, field.height];
            allGnomes.Clear();
            portalsKey = 0;
            for (int x = 0; x < field.width; x++)
            {
                for (int y = 0; y < field.height; y++)
                {
                    CellData cell = data.GetCell(x, field.height - y - 1);
                    field.chips[x, y] = cell.fruit >= 0 ? cell.fruit + 1 : -1;
                    portalsKey = Mathf.Max(portalsKey, Mathf.Abs(cell.rabbitHole));
                }
            }

            List<MonoBehaviour> gnomes = GetCachedItems(typeof(Gnome));
            if (gnomes != null)
            {
                foreach (MonoBehaviour gnome in gnomes)
                {
                    allGnomes.Add((Gnome)gnome);
                }
            }

            if (OnLoadField != null)
            {
                OnLoadField(data);
            }
        }

        /// <summary>
        /// Writes the edited cells and chip colours into the level data and saves it as level
        /// number level (with its balance entry).
        /// </summary>
        public void SaveLevel(int level)
        {
            for (int x = 0; x < field.width; x++)
            {
                for (int y = 0; y < field.height; y++)
                {
                    CellData cell = fieldData.GetCell(x, field.height - y - 1);
                    cell.exists = field.slots[x, y];
                    cell.fruit = field.chips[x, y] > 0 ? field.chips[x, y] - 1 : -1;
                }
            }

            if (OnPreSaveField != null)
            {
                OnPreSaveField(fieldData);
            }

            fieldData.LevelId = level.ToString();
            LevelLoadController.SaveFieldData(fieldData, level);
        }

        /// <summary>
        /// Empties the board: every cell exists and holds a random chip, with nothing else on it.
        /// </summary>
        public void ClearLevel()
        {
            for (int x = 0; x < fieldData.width; x++)
            {
                for (int y = 0; y < fieldData.height; y++)
                {
                    fieldData.lines[y].cells[x] = new CellData { exists = true };
                }
            }

            CreateField(fieldData);
        }
    }
}
