/*
 * Supplies frame timing, the frame count and allocated memory as read-only properties.
 */
using UnityEngine;

namespace Unity.Performance
{
    public interface IDataSource
    {
        float unscaledDeltaTimeSeconds { get; }
        float realtimeSinceStartup { get; }
        int frameCount { get; }
        long memoryAllocated { get; }
    }
}
