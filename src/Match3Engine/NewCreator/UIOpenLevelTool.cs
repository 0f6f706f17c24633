/*
 * A creator panel for picking a level by match-3 type, key and number and opening it in the
 * creator. Showing the panel copies the current type, key and level from LevelLoadController into
 * the inputs. SetLevel reads them back, records the level in saved progress, points
 * LevelLoadController at the choice, loads its field data and hands currLevelDataOrigin to the
 * creator popup.
 */
using System;
using Match3Engine;
using Match3Engine.NewCreator;

using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.Scripts.Core;

namespace Match3Engine.NewCreator {
  public class UIOpenLevelTool : MonoBehaviour {
    public TMP_InputField match3TypeText;
    public TMP_InputField match3KeyText;
    public TMP_InputField match3LevelInput;
    public Button loadButton;

    string match3Type;
    string match3Key;

    CreatorPopup creator;

    /// <summary>
    /// These setters keep the backing field and the visible input in step. FileExists and SetLevel
    /// read the inputs, not these fields.
    /// </summary>
    public string Match3TypeName {
      get => match3Type;
      set {
        match3Type = value;
        match3TypeText.text = match3Type;
        UpdateLoadButton();
      }
    }
    
    public string Match3KeyName {
      get => match3Key;
      set {
        match3Key = value;
        match3KeyText.text = match3Key;
        UpdateLoadButton();
      }
    }

    public void UpdateLoadButton() {
    }

    /// <summary>
    /// True only when the type/key pair is listed in additionalMatch3Levels and LevelLoadController
    /// also finds a balance group for it. Enum.Parse throws on text that names no Match3Type.
    /// </summary>
    public bool FileExists() {
      int level = 0;
      int.TryParse(match3LevelInput.text, out level);

      Match3Type type = (Match3Type)Enum.Parse(typeof(Match3Type), match3TypeText.text);
      string key = match3KeyText.text;

      var levelsData = MonoSingleton<StorageController>.Instance.Progress.additionalMatch3Levels;
      var const1 = levelsData.Find(x => x.type == type && x.key == key);
      if (const1 == null) {
        return false;
      }

      Match3Level.LevelBalanceGroup group = LevelLoadController.GetBalanceGroupByTypeAndKey(type, key);

      if (group != null) {
        return true;
      }
      return false;
    }

    void Awake() {
      creator = MonoSingleton<UIMainController>.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);
    }

    /// <summary>
    /// Only a value of true refills the inputs; false leaves them as they were typed.
    /// </summary>
    public void OnClick(bool value) {
      if (value) {
        match3TypeText.text = LevelLoadController.Match3Type.ToString();
        match3KeyText.text = LevelLoadController.LevelKey;
        match3LevelInput.text = LevelLoadController.CurrentLevel.ToString();
      }
    }

    public void SetLevel() {
      int numeric;
      // Text that is not an integer leaves numeric at 0.
      int.TryParse(match3LevelInput.text, out numeric);

      Match3Type type = (Match3Type)Enum.Parse(typeof(Match3Type), match3TypeText.text);
      string key = match3KeyText.text;
      var levelsData = MonoSingleton<StorageController>.Instance.Progress.additionalMatch3Levels;
      var const1 = levelsData.Find(x => x.type == type && x.key == key);
      // A registered type/key pair stores its own level number; otherwise only the Default type
      // moves the main progress counter, and other unregistered types change no saved progress.
      if (const1 != null)
      {
        const1.level = numeric;
      }
      else if (type == Match3Type.Default)
      {
        MonoSingleton<StorageController>.Instance.Progress.Match3Level = numeric;
      }

      // The controller's type, key and level are all updated before its field data is fetched and
      // passed to the creator.
      LevelLoadController.Match3Type = type;
      LevelLoadController.LevelKey = key;
      LevelLoadController.CurrentLevel = numeric;
      LevelLoadController.GetFieldData(numeric, false);
      creator.OpenData(LevelLoadController.currLevelDataOrigin);
    }
  }
}
