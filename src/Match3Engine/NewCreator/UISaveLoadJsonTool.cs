/*
 * A creator panel that saves the edited field layout as indented JSON and loads it back. The
 * folder and file names build a path under persistentDataPath/Levels. The load button is enabled
 * only when a file exists at that path. Loading replaces the creator's field data and refreshes
 * its overlay and field.
 */
using System;
using System.IO;
using Match3Engine;
using Match3Engine.Creator;
using Match3Engine.NewCreator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator {
  public class UISaveLoadJsonTool : MonoBehaviour {
    public TMP_InputField folderNameInput;
    public TMP_InputField fileNameInput;
    public Button loadButton;

    public static readonly string SAVES_PATH = "Levels";

    string folderName;
    string fileName;

    CreatorPopup creator;
    string fullFolderPath;
    string fullPath;

    public string FolderName {
      get => folderName;
      set {
        folderName = value;
        folderNameInput.text = folderName;
        // UpdatePath must run before UpdateLoadButton, which checks the path just built.
        UpdatePath();
        UpdateLoadButton();
      }
    }

    public string FileName {
      get => fileName;
      set {
        fileName = value;
        fileNameInput.text = fileName;
        UpdatePath();
        UpdateLoadButton();
      }
    }

    public void UpdatePath() {
      if (string.IsNullOrEmpty(FolderName)) {
        fullFolderPath = $"{Application.persistentDataPath}/{SAVES_PATH}";
      } else {
        fullFolderPath = $"{Application.persistentDataPath}/{SAVES_PATH}/{FolderName}";
      }
      // Folder forest and file L1 give .../Levels/forest/L1.json; an empty folder leaves out the
      // subfolder.
      fullPath = $"{fullFolderPath}/{fileName}.json";
    }

    public void UpdateLoadButton() {
      loadButton.interactable = FileExists();
    }

    public bool FileExists() {
      return File.Exists(fullPath);
    }

    void Awake() {
      creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
    }

    public void OnClick(bool value) {
      if (value) {
        FolderName = LevelLoadController.LevelKey;
        // Without target data the file name is empty, so the path ends in /.json.
        FileName = !creator.targetData ? string.Empty : creator.targetData.name;
      }
    }

    public void Save() {
      try {
        Match3Level.FieldData levelData = creator.targetData.levelData;
        // Only the FieldData part is written, not the whole level asset.
        string fileContents = JsonUtility.ToJson(levelData, true);

        Directory.CreateDirectory(fullFolderPath);
        File.WriteAllText(fullPath, fileContents);
      } catch(Exception e) {
        Debug.LogException(e);
      }
    }

    public void Load() {
      try {
        string fileContents = File.ReadAllText(fullPath);
        
        Match3Level.FieldData levelData = JsonUtility.FromJson<Match3Level.FieldData>(fileContents);

        // The parsed layout is cloned into the target before RegisterAction, UpdateOverlay and
        // ReloadField run.
        creator.targetData.levelData = levelData.DeepClone();
        creator.RegisterAction();

        creator.UpdateOverlay();
        creator.ReloadField();
      } catch(Exception e) {
        Debug.LogException(e);
      }
    }
  }
}
