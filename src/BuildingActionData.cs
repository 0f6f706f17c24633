/*
 * Serializable record naming a building action, its navigation point and a look direction.
 */
using System;

[Serializable]
public class BuildingActionData
{
	public string Name;
	public string NavigationPointName;
	public int DirectionToLook;
}
