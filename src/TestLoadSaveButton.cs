/*
 * Loads a chosen save file into the game. The save is parsed as JSON into user data, then stored
 * locally and uploaded. The game is then soft-reset and the main scene reloaded.
 */
using TMPro;
using UnityEngine;

public class TestLoadSaveButton : MonoBehaviour
{
    public TextMeshProUGUI text;
    public TextAsset save;

    public void SetSave(TextAsset asset)
    {
        save = asset;
        // The label is optional; the asset is stored even without one.
        if (text != null)
        {
            text.text = save.name;
        }   
    }

    /// <summary>
    /// Windows are closed and the HUD shown before the data is replaced; the reset and scene reload
    /// come last so the game starts from the new progress.
    /// </summary>
    public void OnUse()
    {
        MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow();
        UIGameWindow gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gameWindow.ShowHUD();
        Debug.Log(save.name);
        var data = JsonUtility.FromJson<SaveUserData>(save.text);
        GlobalStorageController.Instance.LocalStorage.SaveUserProgress(data);
        GameServer.Instance.UploadSave(data);

        MonoSingleton<GameController>.Instance.SoftReset();
        MonoSingleton<SceneLoader>.Instance.ReloadMainScene();
    }
}
