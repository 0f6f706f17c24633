/*
 * An immovable piece tied to a slot that never reports a chip and needs no initialization.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Obstacle : Immovable
    {
        public Slot slot;
        public bool passable;

        void Awake()
        {

        }

        public override Chip GetChip()
        {
            return null;
        }

        public override void Initialize()
        {
        }
    }
}
