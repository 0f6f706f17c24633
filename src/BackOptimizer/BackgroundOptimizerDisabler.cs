/*
 * Keeps the optimizer off while this object is active: enabling calls Disable, which forces a
 * fade-off and raises the counter, and disabling calls Enable to lower it, so several disablers
 * nest.
 */
using UnityEngine;

namespace BackOptimizer
{
    public class BackgroundOptimizerDisabler : MonoBehaviour
    {
        public void OnEnable()
        {
            if (BackgroundOptimizer.instance != null)
            {
                BackgroundOptimizer.instance.Disable();
            }
        }

        public void OnDisable()
        {
            if (BackgroundOptimizer.instance != null)
            {
                BackgroundOptimizer.instance.Enable();
            }
        }
    }
}
