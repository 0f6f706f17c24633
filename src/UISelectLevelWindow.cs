/*
 * Level picker that, once LevelLoadController exists, fills ChildsContainer with LevelsCount
 * buttons cloned from LevelButtonTemplate, each labelled and wired to StartLevel. StartLevel loads
 * the chosen level, shows the field camera and closes the window.
 */
using System.Collections;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISelectLevelWindow : UIBaseWindow
{
	public int LevelsCount;

	public GameObject LevelButtonTemplate;

	public Transform ChildsContainer;

	public override void OpenWindow()
	{
		StartCoroutine(WaitToLevelLoaderInit());
		base.OpenWindow();
	}

	private IEnumerator WaitToLevelLoaderInit()
	{
		// Polls once per frame until the singleton exists.
		while (!MonoSingleton<LevelLoadController>.HasInstance)
		{
			yield return 0;
		}
		for (int i = 0; i < LevelsCount; i++)
		{
			GameObject gameObject = Object.Instantiate(LevelButtonTemplate);
			gameObject.transform.parent = ChildsContainer;
			gameObject.GetComponent<Button>().onClick.AddListener(GetAction(i));
			// Labels are zero-based, matching the index passed to StartLevel.
			gameObject.GetComponentInChildren<TMP_Text>().text = i.ToString();
		}
	}

	/// <summary>
	/// Building the delegate in its own method gives each button its own copy of the index;
	/// capturing the shared loop variable directly would make every button load the last value.
	/// </summary>
	private UnityAction GetAction(int levelNum)
	{
		return delegate
		{
			StartLevel(levelNum);
		};
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
	}

	public void StartLevel(int levelNum)
	{
		LevelLoadController.LoadLevel(levelNum);
		MonoSingleton<FieldCamera>.Instance.ShowField();
		CloseWindow();
	}
}
