/*
 * Finds a route for a hidden animal over cells that hold block chips above level 0. GetMap gives
 * every such cell its Manhattan distance to the start and marks all other cells -1. GetPath then
 * walks from the finish toward the start, always stepping to a neighbour whose score is one lower.
 * Dead ends are marked -1 and the walk restarts from the finish. The map is refilled on every
 * call.
 */
using System.Collections.Generic;
using Core;
using Match3Engine.Utility.Navigation;
using UnityEngine;

namespace Match3Engine
{
    public class HiddenAnimalPathFinder : MonoBehaviour, IPathFinder<Slot>
    {
        private int[,] _map;

        private int width;

        private int height;

        private Side[] sides = new Side[4]
        {
            Side.Bottom,
            Side.Top,
            Side.Left,
            Side.Right
        };

        private int GetY(int y, int height)
        {
            return height - y - 1;
        }

        public int[,] GetMap(int startX, int startY)
        {
            // The grid is sized from the field once and reused; later calls refill it in place.
            if (_map == null)
            {
                width = FieldAssistant.main.field.width;
                height = FieldAssistant.main.field.height;
                _map = new int[height, width];
            }
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    if (!OpenPointPath(j, i))
                    {
                        _map[i, j] = -1;
                    }
                    else if (j == startX && i == startY)
                    {
                        _map[i, j] = 0;
                    }
                    else
                    {
                        // Scores are plain Manhattan distance, not counted steps. A start at (1,1)
                        // gives cell (3,2) a score of 3.
                        _map[i, j] = Mathf.Abs(i - startY) + Mathf.Abs(j - startX);
                    }
                }
            }
            return _map;
        }

        public void GetPath(Slot start, Slot finish, ref List<Slot> path)
        {
            path.Clear();
            path.Add(finish);
            int[,] map = GetMap(start.X, start.Y);
            Slot slot = finish;
            while (slot.X != start.X || slot.Y != start.Y)
            {
                int num = 0;
                for (int i = 0; i < sides.Length; i++)
                {
                    Slot slot2 = slot[sides[i]];
                    // Counts the sides that are missing or blocked. A finish with all four sides
                    // blocked yields an empty path.
                    if (!slot2 || map[slot2.Y, slot2.X] == -1)
                    {
                        num = ++num;
                    }
                }
                if (num == sides.Length && slot == finish)
                {
                    path.Clear();
                    break;
                }
                for (int j = 0; j < sides.Length; j++)
                {
                    Slot slot3 = slot[sides[j]];
                    int num2 = (slot3 ? map[slot3.Y, slot3.X] : (-1));
                    int num3 = map[slot.Y, slot.X];
                    // Sides are tried in Bottom, Top, Left, Right order, and the first neighbour
                    // scored exactly one lower is taken, for example from 3 to 2.
                    if (num3 - num2 == 1)
                    {
                        slot = slot3;
                        path.Add(slot);
                        break;
                    }
                    // When no side fits at the finish, the search fails with an empty path, and
                    // slot is set to start to end the loop. Anywhere else, the cell is blocked as
                    // a dead end and the walk restarts.
                    if (j == sides.Length - 1)
                    {
                        if (slot == finish)
                        {
                            path.Clear();
                            slot = start;
                            break;
                        }
                        map[slot.Y, slot.X] = -1;
                        path.Clear();
                        path.Add(finish);
                        slot = finish;
                    }
                }
            }
        }

        public bool OpenPointPath(int X, int Y)
        {
            Chip chip = FieldAssistant.main.GetChip(X, Y);
            Abilities.HiddenAnimalBlockChip hiddenAnimalBlockChip = chip as Abilities.HiddenAnimalBlockChip;
            // A cell is open when it holds a block chip whose level is not 0.
            return hiddenAnimalBlockChip && hiddenAnimalBlockChip.Level != 0;
        }
    }
}
