/*
 * PlayAnimation plays or queues a clip by name and returns its length, or 0 when the component or
 * clip is missing; GetPlayingAnimation returns the last playing state found, or null.
 */
using UnityEngine;

namespace Match3Engine.Extension
{

	public static class AnimationExtension
	{
		public static float PlayAnimation(this Animation animation, string name, bool queue = false)
		{
			float result = 0f;

			if (animation != null)
			{
				AnimationClip clip = animation.GetClip(name);

				if (clip != null)
				{
					if (queue)
					{
						animation.PlayQueued(name);
					}
					else
					{
						animation.Play(name);
					}
					// A queued clip still reports its full length, without the time it waits in
					// the queue.
					result = clip.length;
				}
			}

			return result;
		}

		public static string GetPlayingAnimation(this Animation animation)
		{
			string animationName = null;

			if (animation) 
			{
				foreach (AnimationState item in animation)
				{
					if (animation.IsPlaying(item.name))
					{
						animationName = item.name;
					}
				}
			}

			return animationName;
		}
	}
}
