/*
 * Draws a transporter line between two transporter cells that share a row or column in the level
 * editor. Each click on a cell with a transporter fills StartPoint, then FinishPoint. Once both
 * are set, DoAction works out the direction from their coordinates and asks
 * TransporterLineClearWay whether the path is free. If it is, DoAction places a start prefab, one
 * middle prefab per cell in between, and a finish prefab, each as a child of its slot. Every
 * segment gets the next value of LineIdSteps[LineId - 1] and is written into
 * CreatorFieldAssistant.main.transporterLines. Start must have run first, because it sets
 * LineColor and resets the step counter.
 */
using UnityEngine;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;
using UnityEngine.UI;
using static Match3Engine.Creator.CreatorFieldAssistant;
namespace Match3Engine.Creator
{
    /// <summary>
    /// Прокладывает линии транспортера между двумя слотами
    /// </summary>
    public class TransporterLine : BaseCreatorAction
    { 
        /// <summary>
        /// Starts at 1 and indexes LineColors, LightLineColors and LineIdSteps at LineId - 1, so 0
        /// is not a valid value.
        /// </summary>
        public int LineId;
        /// <summary>
        /// Set in Start from LineColors[LineId - 1] and handed to every segment through SetParams.
        /// It keeps its default value until Start has run.
        /// </summary>
        public Color LineColor;
        /// <summary>
        /// Clicks cycle through three states. The first click sets the start, the second sets the
        /// finish, and a third click sets a new start and clears the finish.
        /// </summary>
        public Slot StartPoint; 
        /// <summary>
        /// Null until the second click on a transporter cell. A third click sets it back to null.
        /// </summary>
        public Slot FinishPoint;
        /// <summary>
        /// Keeps its previous value when the two points share neither a row nor a column.
        /// TransporterLineClearWay then rejects the pair because the row or column does not match.
        /// </summary>
        public LineDirection CurrentLineDirection;

        public TransporterLine()
        { }
        /// <summary>
        /// Reads the base color for this line id, tints the button's Image with it and resets the
        /// step counter. For example, LineId 2 reads LineColors[1] and clears LineIdSteps[1].
        /// </summary>
        void Start()
        {
            LineColor = TransporterLinesCore.Init.LineColors[LineId - 1];
            gameObject.GetComponent<Image>().color = LineColor;
            // The step counter for this line starts at 0, so its first cell gets step 1.
            TransporterLinesCore.Init.LineIdSteps[LineId - 1] = 0;
        }
        // Активирует подсветку
        public override void ActiveHover()
        {
            // Uses the light color at the same index as the base color, so each line id keeps its
            // own pair of colors.
            gameObject.GetComponent<Image>().color = TransporterLinesCore.Init.LightLineColors[LineId - 1];
        }

        /// <summary>   
        /// Деактивирует подсветку
        /// </summary>
        public override void DisActiveHover()
        {
            // Reads the color array directly instead of the LineColor field. It gives the same
            // color that Start stored.
            gameObject.GetComponent<Image>().color = TransporterLinesCore.Init.LineColors[LineId - 1];
        }
        public override void DoAction(CreatorSlot slot)
        {
            // Set on every click, including clicks on cells without a transporter and clicks that
            // draw nothing.
            CreatorFieldAssistant.main.Ischanged = true;
            // Only cells that have a transporter can be start or finish points. Clicks on other
            // cells change nothing.
            int hasTransporter = FieldAssistant.main.GetTransporters(slot.Slot);
            // Only its width and height matter here. The field is passed to
            // TransporterLineClearWay.
            Field field = FieldAssistant.main.field;
            // This board-wide table is indexed [x, y]. TransporterLineClearWay reads it, and the
            // branches below write to it, so both see the same line ownership.
            var transporterLinesArr = CreatorFieldAssistant.main.transporterLines;
            // Устанавливаем на поле
            if (hasTransporter > 0)
            {
                if (StartPoint == null)
                {
                    // First click, or the first click after the points have been filled.
                    StartPoint = slot.Slot;
                }
                else
                {
                    if (FinishPoint == null)
                    {
                       // Second click. It can be the same cell as the start, and
                       // TransporterLineClearWay rejects that case.
                       FinishPoint = slot.Slot;
                    }
                    else
                    {
                        StartPoint = slot.Slot;
                        FinishPoint = null;
                    }
                }

                // After a line is drawn, both points stay set, so the next transporter click takes
                // the reset branch and starts a new pair.
                if (StartPoint != null && FinishPoint != null)
                {

                    // Same row, so the line is horizontal. If the two x values are also equal,
                    // neither branch runs and the old direction stays.
                    if (StartPoint.y == FinishPoint.y)
                    {
                        // A larger start x means the line runs toward smaller x.
                        if (StartPoint.x > FinishPoint.x)
                        {
                            CurrentLineDirection = LineDirection.RightToLeft;
                        }
                        else if (StartPoint.x < FinishPoint.x)
                        {
                            CurrentLineDirection = LineDirection.LeftToRight;
                        }
                    }
                    else if (StartPoint.x == FinishPoint.x)
                    {
                        // Rows count upward, so a start with the smaller y runs bottom to top.
                        if (StartPoint.y < FinishPoint.y)
                        {
                            CurrentLineDirection = LineDirection.BottomToTop;
                        }
                        else if (StartPoint.y > FinishPoint.y)
                        {
                            CurrentLineDirection = LineDirection.TopToBottom;
                        }
                    }
                    // A line is drawn only when both ends and every cell between them are free of
                    // other lines, and every cell between them has a transporter.
                    if (TransporterLineClearWay(CurrentLineDirection, StartPoint, FinishPoint, field, transporterLinesArr))
                    {
                        // All four branches follow the same pattern: start prefab, middle
                        // segments, finish prefab. They differ only in the prefabs used and in
                        // whether x or y goes up or down.
                        if (CurrentLineDirection == LineDirection.LeftToRight)
                        {
                            // Each segment is instantiated at its slot's position and rotation and
                            // parented to that slot's transform, so it moves with the slot.
                            GameObject transporterLinesMain = GameObject.Instantiate(TransporterLinesCore.Init.horStartLRLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform);
                            CreatorTransporterLine crtrLineCore = transporterLinesMain.GetComponent<CreatorTransporterLine>();
                            // Steps increase by one per cell, in order from start to finish. For
                            // example, with a start at x=2 and a finish at x=5, the cells get
                            // steps 1, 2, 3 and 4.
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            // The start always gets the first step after the counter is bumped.
                            // With the counter at 0, that is step 1.
                            crtrLineCore.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true );
                            // The board-wide line table records the id and step of every covered
                            // cell. TransporterAction uses it to find and remove the line later.
                            transporterLinesArr[StartPoint.x, StartPoint.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);
                            
                            // This is the distance in cells. A distance of 1 puts start and finish
                            // side by side, so there are no middle segments and only steps 1 and
                            // 2.
                            int one_lines = FinishPoint.x - StartPoint.x;
                            if (one_lines > 0)
                            {
                                // One segment is drawn for each cell strictly between the two
                                // endpoints.
                                for (int i = 0; i < one_lines - 1; i++)
                                {
                                    // Walks right from the start. With a start at x=2, i=0 gives
                                    // x=3 and i=1 gives x=4.
                                    Slot sel = FieldAssistant.main.GetSlot(StartPoint.x + i + 1, StartPoint.y);
                                    GameObject transporterLine = GameObject.Instantiate(TransporterLinesCore.Init.horLine, sel.transform.position, sel.transform.rotation, sel.transform);
                                    CreatorTransporterLine crtrLine = transporterLine.GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    crtrLine.SetParams(LineId, sel, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transporterLinesArr[sel.x, sel.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], sel, true);
                                }
                            }
                            // Start and finish use prefabs that depend on direction, while middle
                            // cells share horLine or vertLine.
                            GameObject transporterLinesFin = GameObject.Instantiate(TransporterLinesCore.Init.horFinalLRLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform);
                            // The finish takes the last step. With a distance of d cells and the
                            // counter starting from 0, the finish gets step d+1.
                            CreatorTransporterLine crtrLineFin = transporterLinesFin.GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            crtrLineFin.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            // The finish cell is recorded like the others, so it counts as taken
                            // when later lines are checked.
                            transporterLinesArr[FinishPoint.x, FinishPoint.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);

                        }
                        else if (CurrentLineDirection == LineDirection.RightToLeft)
                        {
                            // This mirrors LeftToRight, but with the right-to-left start and
                            // finish prefabs.
                            GameObject transporterLinesMain = GameObject.Instantiate(TransporterLinesCore.Init.horStartRLLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform);
                            CreatorTransporterLine crtrLineCore = transporterLinesMain.GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            crtrLineCore.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transporterLinesArr[StartPoint.x, StartPoint.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);
                            // For example, a start at x=6 and a finish at x=3 give 3. The middle
                            // cells are x=5 and x=4, and the steps run 1 to 4 from x=6 to x=3.
                            int one_lines = StartPoint.x - FinishPoint.x;
                            if (one_lines > 0)
                            {
                                for (int i = 0; i < one_lines - 1; i++)
                                {
                                    // Walks left from the start, toward smaller x.
                                    Slot sel = FieldAssistant.main.GetSlot(StartPoint.x - i - 1, StartPoint.y);
                                    GameObject transporterLine = GameObject.Instantiate(TransporterLinesCore.Init.horLine, sel.transform.position, sel.transform.rotation, sel.transform);
                                    CreatorTransporterLine crtrLine = transporterLine.GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    crtrLine.SetParams(LineId, sel, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transporterLinesArr[sel.x, sel.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], sel, true);
                                }
                            }
                            // The finish uses the right-to-left finish prefab. The middle cells
                            // used the shared horLine.
                            GameObject transporterLinesFin = GameObject.Instantiate(TransporterLinesCore.Init.horFinalRLLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform);
                            CreatorTransporterLine crtrLineFin = transporterLinesFin.GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            crtrLineFin.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transporterLinesArr[FinishPoint.x, FinishPoint.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);
                        }
                        else if (CurrentLineDirection == LineDirection.TopToBottom)
                        {
                            // Vertical lines use the vertical start, middle and finish prefabs
                            // instead of the horizontal ones.
                            GameObject transporterLinesMain = GameObject.Instantiate(TransporterLinesCore.Init.vertStartTBLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform);
                            CreatorTransporterLine crtrLineCore = transporterLinesMain.GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            crtrLineCore.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transporterLinesArr[StartPoint.x, StartPoint.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);
                            // Rows count upward, so top to bottom means the start has the larger
                            // y.
                            int one_lines = StartPoint.y - FinishPoint.y;
                            if (one_lines > 0)
                            {
                                for (int i = 0; i < one_lines - 1; i++)
                                {
                                    // Walks down from the start. With a start at y=7, i=0 gives
                                    // y=6.
                                    Slot sel = FieldAssistant.main.GetSlot(StartPoint.x, StartPoint.y - i - 1);
                                    GameObject transporterLine = GameObject.Instantiate(TransporterLinesCore.Init.vertLine, sel.transform.position, sel.transform.rotation, sel.transform);
                                    CreatorTransporterLine crtrLine = transporterLine.GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    crtrLine.SetParams(LineId, sel, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    // Steps keep increasing in travel order, so step numbers
                                    // follow the direction of the line and not the board
                                    // coordinates.
                                    transporterLinesArr[sel.x, sel.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], sel, true);
                                }
                            }
                            // The finish uses the top-to-bottom finish prefab.
                            GameObject transporterLinesFin = GameObject.Instantiate(TransporterLinesCore.Init.vertFinalTBLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform);
                            CreatorTransporterLine crtrLineFin = transporterLinesFin.GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            crtrLineFin.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transporterLinesArr[FinishPoint.x, FinishPoint.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);

                        }
                        else if (CurrentLineDirection == LineDirection.BottomToTop)
                        {
                            // Mirrors TopToBottom, with the start at the smaller y.
                            GameObject transporterLinesMain = GameObject.Instantiate(TransporterLinesCore.Init.vertStartBTLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform);
                            CreatorTransporterLine crtrLineCore = transporterLinesMain.GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            crtrLineCore.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transporterLinesArr[StartPoint.x, StartPoint.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);
                            // For example, a start at y=1 and a finish at y=4 give 3, so there are
                            // middle cells at y=2 and y=3.
                            int one_lines = FinishPoint.y - StartPoint.y;
                            if (one_lines > 0)
                            {
                                for (int i = 0; i < one_lines - 1; i++)
                                {
                                    // Walks up from the start, toward larger y.
                                    Slot sel = FieldAssistant.main.GetSlot(StartPoint.x, StartPoint.y + i + 1);
                                    GameObject transporterLine = GameObject.Instantiate(TransporterLinesCore.Init.vertLine, sel.transform.position, sel.transform.rotation, sel.transform);
                                    CreatorTransporterLine crtrLine = transporterLine.GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    crtrLine.SetParams(LineId, sel, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transporterLinesArr[sel.x, sel.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], sel, true);
                                }
                            }
                            // The finish uses the bottom-to-top finish prefab. The line's last
                            // step is stored in the table for this cell.
                            GameObject transporterLinesFin = GameObject.Instantiate(TransporterLinesCore.Init.vertFinalBTLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform);
                            CreatorTransporterLine crtrLineFin = transporterLinesFin.GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            crtrLineFin.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transporterLinesArr[FinishPoint.x, FinishPoint.y] = new TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DoAction sets the direction from how the two clicked points relate. It decides both
        /// which prefabs are used and which way the scan moves.
        /// </summary>
        public enum LineDirection
        {
            LeftToRight,
            RightToLeft,
            TopToBottom,
            BottomToTop,
        }
        /// <summary>
        /// Returns true only when the start and finish are different cells in the same row or
        /// column, neither end is already on a line, and every cell between them has a transporter
        /// and no line.
        /// </summary>
        public bool TransporterLineClearWay(LineDirection currDirection, Slot startPoint, Slot finalPoint, Field field, TransportLine[,] transpLines)
        {
            // Nothing below sets this to false. Every failed check returns false right away, so
            // reaching the end means the path passed all checks.
            bool clearWay = true;
            // A single cell cannot be a line, so it is rejected.
            if (startPoint.x == finalPoint.x && startPoint.y == finalPoint.y)
            {
                // Both points being one cell happens when the same transporter is clicked twice in
                // a row.
                return false;
            }
            // An endpoint that already belongs to another line is rejected, so lines never
            // overlap.
            if (transpLines[startPoint.x, startPoint.y].id > 0)
            {
                // An id above 0 in the table means some line already covers that cell.
                return false;
            }
            if (transpLines[finalPoint.x, finalPoint.y].id > 0)
            {
                // The finish cell gets the same overlap check as the start.
                return false;
            }
            // Each direction branch first checks that the points share the right row or column,
            // then scans the cells between them.
            if (currDirection == LineDirection.LeftToRight)
            {
                // Also guards against a direction kept from an earlier pair that does not match
                // the current points.
                if (finalPoint.y != startPoint.y) return false;
                // For example, a start at x=1 and a finish at x=4 give 3, so x=2 and x=3 are
                // checked.
                int one_lines = finalPoint.x - startPoint.x;
                if (one_lines > 0)
                {
                    // Only the cells between the ends are checked. The ends were already checked
                    // for a transporter when they were clicked.
                    for (int i = 0; i < one_lines - 1; i++)
                    {
                        // These are the same cells that DoAction later fills with horLine
                        // segments.
                        Slot sel = FieldAssistant.main.GetSlot(startPoint.x + i + 1, startPoint.y);
                        if (transpLines[sel.x, sel.y].id > 0)
                        {
                            return false;
                        }
                        // The result is treated as a count, where 0 means the cell has no
                        // transporter.
                        int hasTransporter = FieldAssistant.main.GetTransporters(sel);
                        // A gap with no transporter breaks the line, so the path is rejected.
                        if (hasTransporter == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (currDirection == LineDirection.RightToLeft)
            {
                if (finalPoint.y != startPoint.y) return false;
                // The distance is measured from the larger x, because the start is on the right.
                int one_lines = startPoint.x - finalPoint.x;
                if (one_lines > 0)
                {
                    for (int i = 0; i < one_lines - 1; i++)
                    {
                        // Walks left from the start, the same way DoAction draws.
                        Slot sel = FieldAssistant.main.GetSlot(startPoint.x - i - 1, startPoint.y);
                        if (transpLines[sel.x, sel.y].id > 0)
                        {
                            return false;
                        }
                        int hasTransporter = FieldAssistant.main.GetTransporters(sel);
                        if (hasTransporter == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (currDirection == LineDirection.TopToBottom)
            {
                // A vertical line needs both points in the same column.
                if (finalPoint.x != startPoint.x) return false;
                int one_lines = startPoint.y - finalPoint.y;
                if (one_lines > 0)
                {
                    for (int i = 0; i < one_lines - 1; i++)
                    {
                        // Walks down from the start, toward smaller y.
                        Slot sel = FieldAssistant.main.GetSlot(startPoint.x, startPoint.y - i - 1);
                        if (transpLines[sel.x, sel.y].id > 0)
                        {
                            return false;
                        }
                        int hasTransporter = FieldAssistant.main.GetTransporters(sel);
                        if (hasTransporter == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (currDirection == LineDirection.BottomToTop)
            {
                if (finalPoint.x != startPoint.x) return false;
                // Measured from the start, which has the smaller y.
                int one_lines = finalPoint.y - startPoint.y;
                if (one_lines > 0)
                {
                    for (int i = 0; i < one_lines - 1; i++)
                    {
                        // Walks up from the start, toward larger y.
                        Slot sel = FieldAssistant.main.GetSlot(startPoint.x, startPoint.y + i + 1);
                        if (transpLines[sel.x, sel.y].id > 0)
                        {
                            return false;
                        }
                        int hasTransporter = FieldAssistant.main.GetTransporters(sel);
                        if (hasTransporter == 0)
                        {
                            return false;
                        }

                    }
                }
            }
            // Also returned when the ends are adjacent, since the loop then checks no cells.
            return clearWay;
        }
    }
}
