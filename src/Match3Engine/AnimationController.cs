/*
 * Plays clips by name on the required Animation component, which is fetched in Awake. Play returns
 * false for a null clip and otherwise true; with queued set, the clip waits for the current one to
 * finish.
 */
using UnityEngine;

namespace Match3Engine
{
	[RequireComponent(typeof(Animation))]
	public class AnimationController : MonoBehaviour
	{
		protected Animation animation;

        #region MonoBehaviour

        void Awake()
        {
            animation = GetComponent<Animation>();
        }
        #endregion

        public virtual bool Play(AnimationClip clip, bool queued = false)
        {
            if (clip != null)
            {
                if (queued)
                    animation.PlayQueued(clip.name);
                else
                    animation.Play(clip.name);

                return true;
            }

            return false;
        }

    }
}
