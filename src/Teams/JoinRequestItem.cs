/*
 * Serializable record of a request to join a team, holding user id, name, fb id, level and avatar
 * id in Unity-serialized fields behind read-write properties.
 */
using System;
using UnityEngine;

namespace Teams
{
[Serializable]
public class JoinRequestItem
{
	[SerializeField]
	private int id;					// user id
	[SerializeField]
	private string name;			// user name
	[SerializeField]
	private string fb;				// user fb id
	[SerializeField]
	private int level;				// user level
	[SerializeField]
	private int aid;				// user avatar id

	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	
	public string Name
	{
		get { return name; }
		set { name = value; }
	}
	
	public string Fb
	{
		get { return fb; }
		set { fb = value; }
	}
	
	public int Level
	{
		get { return level; }
		set { level = value; }
	}
	
	public int Aid
	{
		get { return aid; }
		set { aid = value; }
	}
}
}
