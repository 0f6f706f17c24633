/*
 * Background asset whose weight drops to zero unless every listed condition, refreshed on each
 * check, holds.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/" + "ConditionalCoreBackgroundContainer")]
public class ConditionalCoreBackgroundContainer : CoreBackgroundContainer 
{
	public List<ConditionNode> conditions = new List<ConditionNode>();

	public override float Weight
	{
		get { return IsAvailable() ? base.Weight : 0; }
	}

	public bool IsAvailable()
	{
		for (int i = 0; i < conditions.Count; i++)
		{
			conditions[i].Update();
		}
		
		// An empty list yields true, so a container without conditions keeps its base weight.
		return conditions.TrueForAll(x => x && x.GetState());
	}
}
