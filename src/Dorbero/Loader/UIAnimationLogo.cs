/*
 * Fires OnStart after a start delay, then fires OnFinish after a further duration, using one
 * coroutine; by default the sequence begins on Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Dorbero.Loader
{
    public class UIAnimationLogo : MonoBehaviour
    {
        public bool ignoreInEditor = false;
        public UnityEvent OnStart;
        public UnityEvent OnFinish;
        public float startDelay;
        public float duration;
        public bool autoStart = true;

        void Start()
        {
            if (autoStart)
            {
                Do();
            }
        }

        /// <summary>
        /// Each call starts its own coroutine, so calling it again before one finishes fires both
        /// events again on an overlapping timeline.
        /// </summary>
        public void Do() {
            StartCoroutine(DoRoutine());
        }

        IEnumerator DoRoutine()
        {
            yield return new WaitForSeconds(startDelay);
            OnStart.Invoke();
            yield return new WaitForSeconds(duration);
            OnFinish.Invoke();
        }
    }
}
