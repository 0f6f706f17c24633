/*
 * Abstract base whose FlyTo starts a flight toward a position and scale and returns a time in
 * seconds, which callers use as the flight's duration.
 */
using UnityEngine;

namespace Match3Engine
{
    public abstract class FlyAnimation : MonoBehaviour
    {
        public abstract float FlyTo(Vector3 pos, Vector3 scale, float timeScale = 1f);
    }
}
