/*
 * When a collider on a layer in mask enters the trigger, this sets the boolValue parameter to true
 * on every initialized animator in the list. This class never sets it back to false.
 */
using UnityEngine;

public class AnimatedTriggeredObject : TriggeredObject
{
	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		if (!this.mask.Contains(other.gameObject.layer))
		{
			return;
		}
		for (int i = 0; i < this.animators.Length; i++)
		{
			Animator animator = this.animators[i];
			if (animator.isInitialized)
			{
				this.animators[i].SetBool(this.boolValue, true);
			}
		}
	}

	public Animator[] animators;

	public string boolValue;

	public LayerMask mask;
}
