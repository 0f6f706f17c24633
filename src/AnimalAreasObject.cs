/*
 * Asset, creatable from the Settings menu, that holds the list of journal animal areas.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "JournalData", menuName = "Settings/Journal Data")]
public class AnimalAreasObject : ScriptableObject
{
	public List<JournalAnimalArea> JournalAnimalAreas = new List<JournalAnimalArea>();
}
