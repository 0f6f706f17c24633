/*
 * Edits the level's grid size through the inspect popup. Width and height are read from the rows
 * before editing. When editing finishes, the row and cell arrays are resized, empty slots are
 * filled with new data, and the grid is rebuilt.
 */
using Match3Engine.NewCreator;
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "FieldSizeTool", menuName = "Match3Creator/Tools/FieldSizeTool")]
    public class FieldSizeTool : DataInputTool
    {
        /// <summary>
        /// NonSerialized keeps these working values out of the saved asset.
        /// </summary>
        [NonSerialized]
        public int Width;
        [NonSerialized]
        public int Height;

        private readonly string[] fields =
            {
                nameof(Width),
                nameof(Height)
            };

        protected override void OnBeforeEdit()
        {
            // Width comes from the first row, so all rows are taken to be that long; zero when there are no rows.
            Width = creator.targetData.levelData.lines.Length > 0 ? creator.targetData.levelData.lines[0].cells.Length : 0;
            Height = creator.targetData.levelData.lines.Length;
        }

        protected override void OnEndEdit()
        {
            // Zero is accepted and empties the grid. A negative size only logs an error, but the
            // popup still closes and the grid is still rebuilt below.
            if (Height >= 0 && Width >= 0)
            {
                // Array.Resize keeps the overlapping rows and cells, and new slots start null.
                // Going from 2 rows of 3 to 3 rows of 4 keeps the six old cells, adds one cell to
                // each old row and adds a new third row.
                Array.Resize(ref creator.targetData.levelData.lines, Height);
                var field = creator.targetData.levelData;
                for (int i = 0; i < Height; i++)
                {
                    if (field.lines[i] == null)
                    {
                        field.lines[i] = new Match3Level.LineData();
                    }
                    // When a new row has no cell array yet, Array.Resize creates one of length
                    // Width.
                    Array.Resize(ref field.lines[i].cells, Width);

                    for (int j = 0; j < Width; j++)
                    {
                        if (field.lines[i].cells[j] == null)
                        {
                            field.lines[i].cells[j] = new Match3Level.CellData();
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("Wrong size");
            }

            base.OnEndEdit();
            creator.DestroyGrid();
            creator.GenerateGrid();
        }

        protected override object Target()
        {
            return this;
        }

        protected override string[] Fields()
        {
            return fields;
        }
    }
}
