using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One scene of the scene navigation popup: the player's current scene is marked, any other can
/// be travelled to with the item's button.
/// </summary>
public class SceneNavigationItem : MonoBehaviour
{
    public Button goButton;
    public GameObject currentSceneMark;

    public string realSceneName { get; private set; }

    public void Init(SceneNavigationItemSO data)
    {
        realSceneName = data.realSceneName;
        UpdateElements();
    }

    public void UpdateElements()
    {
        bool isCurrent = IsCurrentScene();
        if (goButton != null)
        {
            goButton.interactable = !isCurrent;
        }

        if (currentSceneMark != null)
        {
            currentSceneMark.SetActive(isCurrent);
        }
    }

    public void OnGoButtonClick()
    {
        if (IsCurrentScene())
        {
            return;
        }

        MonoSingleton<UIMainController>.Instance.GetWindow("SceneNavigationPopup").CloseWindow();
        MonoSingleton<SceneLoader>.Instance.ChangeMainScene(realSceneName);
    }

    private bool IsCurrentScene()
    {
        return MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName == realSceneName;
    }
}
