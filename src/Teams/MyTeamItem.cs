/*
 * Extends TeamItem with a serialized power value and lists of join requests and members; the
 * properties return the live lists, so callers change them in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teams
{
[Serializable]
public class MyTeamItem : TeamItem
{
	[SerializeField]
	protected int power;
	[SerializeField]
	protected List<JoinRequestItem> joinRequestItems = new();
	[SerializeField]
	protected List<TeamMemberItem> memberItems = new();

	public List<JoinRequestItem> JoinRequestItems => joinRequestItems;

	public List<TeamMemberItem> MemberItems => memberItems;
}
}
