/*
 * Segment asset that is active only when all its conditions report true.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cutscene;

[CreateAssetMenu(menuName = "SpecialEvent/Segments/Segment")]
public class Segment : ScriptableObject
{
	[SerializeField] protected string id;
	[HideInInspector]
	public List<ConditionNode> conditions = new List<ConditionNode>();

	public string Id
	{
		get { return this.id; }
	}

	public bool IsActive()
	{
		// Conditions are updated in list order and checking stops at the first false, so later
		// ones are not updated. An empty list returns true.
		foreach(var condition in this.conditions)
		{
			condition.Update();
			var result = condition.GetState();
			if(result == false)
			{
				return false;
			}
		}
		return true;
	}
}
