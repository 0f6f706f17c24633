/*
 * Object that exposes a read-only float Weight.
 */
using UnityEngine;

public interface IWeightObject
{
    float Weight { get; }
}
