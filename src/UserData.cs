/*
 * Saves the camera position, the language code and the user input list, and restores them on
 * Apply.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UserData : BaseData
{
    [System.Serializable]
    public struct UserInput
    {
        public string key;
        public string name;
    }

    public              Vector3             cameraPosition      = Vector3.zero;
    public              string              langCode;
    
    public              string              lastSaveTime;

    public              List<UserInput>     userInputs          = new List<UserInput>();

    public override void Update()
    {
        cameraPosition = CameraController.Instance.GetPosition();
        // The language is stored in lower case, and Apply passes it back unchanged to
        // SwitchLanguage.
        langCode = Language.CurrentLanguage().ToString().ToLower();
        userInputs = MonoSingleton<GameController>.Instance.GetUserInputDict();
    }

    public override void Apply()
    {
        base.Apply();
        // A zero position means no position was saved, so the camera is left where it is.
        if (CameraController.Instance != null && cameraPosition != Vector3.zero)
        {
            CameraController.Instance.MoveCameraToPosition(cameraPosition, 1000);
        }

        MonoSingleton<GameController>.Instance.SetUserInputDict(userInputs);
        
        // An empty or null code leaves the current language unchanged.
        if (!string.IsNullOrEmpty(langCode))
        {
            Language.SwitchLanguage(langCode);
        }
    }
}
