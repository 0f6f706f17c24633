/*
 * Configuration asset for one profile avatar: its id, sprite link, Facebook flag, hint
 * localization key, hidden flag and unlock conditions.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

[Serializable]
[CreateAssetMenu(menuName = "Scriptable Objects/AvatarItem")]
public class AvatarItem : ScriptableObject
{
	public int id;

	public AssetBundleSprite imageLink;

	public bool isFb;

	public string key;

	public bool isHide;

	[HideInInspector]
	public List<ConditionNode> conditions = new List<ConditionNode>();

	public bool IsAvailable()
	{
		// Refreshes every condition before reading its state.
		for (int i = 0; i < this.conditions.Count; i++)
		{
			this.conditions[i].Update();
		}
		// Each condition must be a live object and report true. An empty list means the avatar is
		// available.
		return this.conditions.TrueForAll((ConditionNode x) => x && x.GetState());
	}
}
