/*
 * Asset holding a serialized list of background containers and exposing them as a weighted list,
 * which is rebuilt from the serialized list each time the asset is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Scriptable Objects/" + "CoreBackgroundContainers")]
public class CoreBackgroundContainers : ScriptableObject
{
	[SerializeField]
	private  List<CoreBackgroundContainer> _list = new List<CoreBackgroundContainer>();

	private WeightedList<CoreBackgroundContainer> _coreBackgroundContainers = new WeightedList<CoreBackgroundContainer>();

	public WeightedList<CoreBackgroundContainer> WeightedBackgroundContainers { get { return _coreBackgroundContainers; } }

	//------------------------------------------------------------------------------------------------------------------
	private void	OnEnable()
	{
		// Clearing first keeps repeated enables from adding the same entries twice.
		_coreBackgroundContainers.Clear();
		_coreBackgroundContainers.AddRange(_list);
	}
}
