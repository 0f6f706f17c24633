/*
 * The condition is met only when the running platform appears in availablePlatforms, so an empty
 * list never passes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	public class AplicationPlatformsConditionNode : ConditionNode
	{

		[SerializeField]
		protected List<RuntimePlatform> availablePlatforms = new List<RuntimePlatform>();

		public override bool GetState ()
		{
			_state = availablePlatforms.Contains(Application.platform);
			return base.GetState ();
		}

	}
}
