/*
 * When enabled, shows only those listed objects whose sceneName matches the main scene.
 */
using System;
using UnityEngine;

public class CurrentSceneComponent : MonoBehaviour
{
	public void OnEnable()
	{
		this.UpdateObjects();
	}

	public void UpdateObjects()
	{
		string sceneName = MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName;
		for (int i = 0; i < this.datas.Length; i++)
		{
			this.datas[i].gameObject.SetActive(false);
		}
		// This is a second pass, so an object listed under several scenes stays on if any of its
		// entries match.
		for (int j = 0; j < this.datas.Length; j++)
		{
			if (this.datas[j].sceneName == sceneName)
			{
				this.datas[j].gameObject.SetActive(true);
			}
		}
	}

	public CurrentSceneComponent.SceneData[] datas;

	[Serializable]
	public struct SceneData
	{
		public string sceneName;

		public GameObject gameObject;
	}
}
