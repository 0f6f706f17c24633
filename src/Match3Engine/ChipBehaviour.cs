/*
 * Base for components that expose their Chip with a dispatch priority and stop flag.
 */
using UnityEngine;

namespace Match3Engine
{
    public abstract class ChipBehaviour : MonoBehaviour
    {

        public virtual int Priority { get; protected set; }
        public virtual bool StopDispatch { get; protected set; }

        public abstract Chip GetChip();
    }
}
