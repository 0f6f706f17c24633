/*
 * A creator panel that saves the whole edited LevelData as UTF-8 XML and loads it back. The folder
 * and file names build a .xml path under persistentDataPath/Levels, and the load button is enabled
 * only when that file exists. Loading copies just the field layout into the creator's target and
 * refreshes its overlay and field.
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
  public class UISaveLoadTool : MonoBehaviour {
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
      // Folder forest and file L1 give .../Levels/forest/L1.xml; an empty folder leaves out the
      // subfolder.
      fullPath = $"{fullFolderPath}/{fileName}.xml";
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
        // Without target data the file name is empty, so the path ends in /.xml.
        FileName = !creator.targetData ? string.Empty : creator.targetData.name;
      }
    }

    public void Save() {
      try {
        Match3Level.LevelData levelData = creator.targetData;

        Directory.CreateDirectory(fullFolderPath);

        LevelLoaderXML xmlLoader = new LevelLoaderXML(fullPath);
        // The entire LevelData asset is saved, not just its field layout; LevelLoaderXML receives
        // the path both in its constructor and in Save.
        xmlLoader.Save<Match3Level.LevelData>(levelData, fullPath, "UTF-8");
      } catch(Exception e) {
        // Failures are only logged; nothing reports them to the caller.
        Debug.LogException(e);
      }
    }

    public void Load() {
      try {
        LevelLoaderXML xmlLoader = new LevelLoaderXML(fullPath);
        Match3Level.LevelData levelDataReceived = xmlLoader.Load<Match3Level.LevelData>();

        // Only levelData is taken from the loaded object and cloned into the target; the target
        // keeps its other fields.
        creator.targetData.levelData = levelDataReceived.levelData.DeepClone();
        creator.RegisterAction();

        creator.UpdateOverlay();
        creator.ReloadField();
      } catch(Exception e) {
        Debug.LogException(e);
      }
    }
  }
}
