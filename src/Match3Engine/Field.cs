/*
 * Stores a rectangular board of width × height cells. Each cell holds a slot flag and an integer
 * chip value, and readers return fixed fallbacks for coordinates off the board.
 */
using DG.Tweening;
using UnityEngine;
using Match3Engine;
using Match3Engine.Core;
using Match3Engine.Core.EventSystem;

namespace Match3Engine
{
    public class Field
    {
        public int width;
        public int height;
        public bool[,] slots;
        public int[,] chips;


        public FieldTarget target;

        public Field(int w, int h)
        {
            width = w;
            height = h;
            slots = new bool[w, h];
            chips = new int[w, h];
        }

        public void ClearField(int w, int h)
        {
            // Puts 0 at one cell. The arguments are coordinates, and out-of-range ones throw
            // IndexOutOfRangeException.
            chips[w, h] = 0;
        }

        public bool GetSlot(int x, int y)
        {
            // Any cell outside the grid counts as having no slot.
            return x >= 0 && x < width && y >= 0 && y < height && slots[x, y];
        }

        public int GetChip(int x, int y)
        {
            if(x >= 0 && x < width && y >= 0 && y < height)
            {
                return chips[x, y];
            }
            // Off-board reads return -1, which keeps them apart from the 0 that ClearField writes.
            return -1;
        }
    }
}
