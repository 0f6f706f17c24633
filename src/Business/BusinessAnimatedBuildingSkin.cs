/*
 * A building skin that replays an animation clip on every state change. The base class first
 * applies the state's tint, and then a new PlayableGraph drives the clip through an Animator that
 * is added on first use.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;

namespace Business
{
    public class BusinessAnimatedBuildingSkin : BusinessBuildingSkin
    {
        public AnimationClip clip;
        private Animator animator;
        private PlayableGraph playableGraph;

        public override void ChangeState(BusinessBuilding.State state)
        {
            base.ChangeState(state);
            PlayAnimation();
        }

        private void PlayAnimation()
        {
            if(animator == null)
            {
                animator = gameObject.AddComponent<Animator>();
            }
            animator.applyRootMotion = true;

            // The previous graph is destroyed before a new one is made, so repeated state changes
            // keep only one graph alive.
            if(playableGraph.IsValid())
            {
                playableGraph.Destroy();
            }
            playableGraph = PlayableGraph.Create();
            AnimationPlayableOutput playableOutput = AnimationPlayableOutput.Create(playableGraph, "Animation", animator);
                AnimationClipPlayable clipPlayable = AnimationClipPlayable.Create(playableGraph, clip);
            playableOutput.SetSourcePlayable(clipPlayable);

            playableGraph.Play();
        }
    }
}
