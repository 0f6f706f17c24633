/*
 * JSONUtilityData makes a serializable subclass's ToString return its JsonUtility JSON, which is
 * how SaveRequest becomes a request body.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Server;
using UnityEngine;

[Serializable]
public class JSONUtilityData
{
	public override string ToString()
	{
		return JsonUtility.ToJson(this);
	}
}

[Serializable]
public class SaveRequest : JSONUtilityData
{
	public SaveUserData state;
	public List<string> payments;
	public string lang;
	public long previous;
}
