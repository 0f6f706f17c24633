/*
 * Each frame, copies the parent's movement speed into this separate Animator's "forward"
 * parameter, using the parent's damp time.
 */
using UnityEngine;

namespace CharacterSystem
{
	public class CharacterAnimatorControllerListener : MonoBehaviour
	{
		public Animator animator;
		public CharacterAnimatorController parent;
		
		private void Update()
		{
			if(parent.MovementAgent != null)
			{
				animator.SetFloat("forward", parent.MovementAgent.GetCurrentSpeed(), parent.forwardDampTime, Time.deltaTime);
			}
		}
	}
}
