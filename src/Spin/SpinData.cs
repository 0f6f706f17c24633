/*
 * Spin save data: the base event record plus the current segment's id.
 */
using UnityEngine;
using static EventData;

namespace Spin
{
    public class SpinData : SEvent
    {
        public string segmentId;
    }
}
