/*
 * Runs alongside other nodes and, once done, finishes every listed node still incomplete. SkipNode
 * is done after Duration seconds, with a negative Duration turning the timer off; the subclass is
 * also done once all its conditions hold.
 */
namespace Assets.Scripts.Cutscene
{
	using Assets.Scripts.Quests;
	using System.Collections.Generic;
	using UnityEngine;

	public class SkipNode : ActionNode
	{
		[Tooltip("-1 - Skip only by conditions;")]
		public float Duration;
		public List<ActionNode> skipNodes;

		protected float _endTime;

		public override void Start()
		{
			DoNotWaitForFinish = true;
			base.Start();
			_endTime = Time.time + Duration;
		}

        public override void Finish()
        {
            base.Finish();

            for (var i = 0; i < skipNodes.Count; i++)
            {
                var node = skipNodes[i];
                if (!node.IsCompleted())
                {
                    node.Finish();
                }
            }
        }

        public override void Update()
		{
			if (IsDone())
			{
				Finish();
			}
		}

        public virtual bool IsDone()
		{
			// With Duration -1 this is never true; with 0 it is true on the first Update after
			// start.
			return Duration >= 0f && _endTime < Time.time;
		}
    }

    public class SkipWithConditionsNode : SkipNode
	{
		[Expanded]
		public List<ConditionNode> conditions;

		public override bool IsDone()
		{
			return base.IsDone() || IsReady();
		}

		/// <summary>
		/// Updates and checks conditions in order and stops at the first false one, so later ones
		/// are not updated; an empty list counts as ready.
		/// </summary>
		public bool IsReady()
		{
			for (int i = 0; i < conditions.Count; i++)
			{
				var condition = conditions[i];
				condition.Update();
				if(!condition.GetState())
				{
					return false;
				}
			}
			return true;
		}
	}

}
