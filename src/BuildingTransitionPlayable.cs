/*
 * Plays one animation clip on this object through a fresh playable graph each time the transition
 * fires, adding an Animator on first use. The previous graph is destroyed before a new one is
 * built, and again on destroy, so at most one graph per component is alive.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

/// <summary>
/// Used to animate a change in the state of the building with an animation via playable api
/// </summary>
public class BuildingTransitionPlayable : BuildingTransitionAnimation {
	public AnimationClip clip;
	private Animator animator;
	private PlayableGraph playableGraph;
	public override void PlayAnimation()
	{
		if (this.animator == null)
		{
			this.animator = base.gameObject.AddComponent<Animator>();
		}
		// Root motion lets the clip move the object itself.
		this.animator.applyRootMotion = true;
		if (this.playableGraph.IsValid())
		{
			this.playableGraph.Destroy();
		}
		this.playableGraph = PlayableGraph.Create();
		AnimationPlayableOutput animationPlayableOutput = AnimationPlayableOutput.Create(playableGraph, "Animation", this.animator);
		AnimationClipPlayable sourcePlayable = AnimationClipPlayable.Create(playableGraph, this.clip);
		animationPlayableOutput.SetSourcePlayable(sourcePlayable);
		playableGraph.Play();
	}

	private void OnDestroy()
	{
		if (this.playableGraph.IsValid())
		{
			this.playableGraph.Destroy();
		}
	}
}
