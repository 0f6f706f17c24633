/*
 * One cell button of the creator grid. It holds its overlay and its cell coordinates, which Init
 * sets and Unity does not serialize.
 */
using System;
using UnityEngine;

namespace Match3Engine.NewCreator {
    public class CreatorSlot : MonoBehaviour {
        public RectTransform overlayRoot;
        public SlotOverlay overlay;

        [NonSerialized]
        public int x;
        [NonSerialized]
        public int y;

        public void Init(int x, int y) {
            this.x = x;
            this.y = y;
        }
    }
}
