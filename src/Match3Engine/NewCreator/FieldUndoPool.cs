/*
 * Undo history of LevelData states. Add stores a UndoData holding a DeepClone of target.levelData.
 * undoOffset is the pool index of the state currently applied: Undo moves it up by one and Redo
 * moves it down by one. Each move writes a DeepClone of that snapshot into its target's levelData.
 * Before adding, a nonzero offset is passed to undoPool.Remove and reset to 0, so no redo step
 * remains.
 */
using Match3Level;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewCreator {
    public class FieldUndoPool {
        ArrayPool<UndoData> undoPool;
        int undoOffset = 0;

        public int Count {
            get {
                return undoPool.Count;
            }
        }
        public int Offset {
            get {
                return undoOffset;
            }
        }
        public bool UndoAvailable {
            get {
                // Example: with Count 3, Offset 1 gives 2 < 3, which is true, while Offset 2 gives
                // false. A pool holding a single snapshot never allows undo.
                return Count > 1 && Offset + 1 < Count;
            }
        }
        public bool RedoAvailable {
            get {
                return Offset > 0;
            }
        }

        public FieldUndoPool(int size) {
            undoPool = new ArrayPool<UndoData>(size);
        }

        public void Add(Match3Level.LevelData target) {
            if (undoOffset != 0) {
                undoPool.Remove(undoOffset);
                undoOffset = 0;
            }
            undoPool.Add(new UndoData(target));
        }

        public bool Undo() {
            // Undo works only while an entry exists beyond the current offset. Otherwise nothing
            // changes and false is returned.
            if (undoPool.Count > undoOffset + 1) {
                undoOffset++;
                var item = undoPool[undoOffset];
                item.target.levelData = item.fieldData.DeepClone();

                return true;
            }

            return false;
        }
        public bool Redo() {
            if (undoOffset > 0) {
                undoOffset--;
                var item = undoPool[undoOffset];
                item.target.levelData = item.fieldData.DeepClone();
                return true;
            }

            return false;
        }
        /// <summary>
        /// The pool is reset here and undoOffset is cleared.
        /// </summary>
        public void Reset() {
            undoPool.Reset();
            undoOffset = 0;
        }

        /// <summary>
        /// Each entry keeps a reference to the LevelData it came from, so restoring writes into
        /// that same object's levelData.
        /// </summary>
        public class UndoData {
            public Match3Level.LevelData target;
            public Match3Level.FieldData fieldData;
            public UndoData(Match3Level.LevelData target) {
                this.target = target;
                fieldData = target.levelData.DeepClone();
            }
        }
    }
}
