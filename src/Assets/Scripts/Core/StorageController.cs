/*
 * Loads, holds and saves the player's data as a singleton that survives scene loads. ReadAll fills
 * data from local storage, fires OnUserProgressLoaded and sets isReady. SaveAll refreshes data,
 * uploads it to the game server, turns it into JSON on the calling thread and writes the file on a
 * background thread. The character-cache methods edit the scene's character list, which
 * SpawnSavedCharacters later applies. Since data starts null, ReadAll must run before the other
 * members are used.
 */
using System;
using System.Threading;
using Assets.Scripts.Cutscene;
using UnityEngine;
using System.Collections.Generic;
using static CharacterData;
using CharacterSystem;


namespace Assets.Scripts.Core
{
    public class StorageController : MonoSingleton<StorageController>
    {
        public const string SAVE_FILENAME = "data.json";
        public const string SAVE_FILENAME_COPY = "data_copy.json";
        public const string SETTINGS_FILENAME = "settings.xml";
        public const string BUNDLES_FILENAME = "bundles_{0}.json";

        bool _gameStarted;
        public bool WaitForReapply;
        public SaveUserData data = null;

        public Action OnUserProgressLoaded;

        public ProgressData Progress { get { return data.progressData; } }
        public IAPHistory IAPHistory { get { return data.iapData.IAPHistory; } }


        public bool isReady { get; private set; }

        protected override void Init()
        {
            base.Init();
            DontDestroyOnLoad(gameObject);

            isReady = false;
        }
        
        /// <summary>
        /// Returns the current time when no save time is recorded (SaveTime of zero or less).
        /// </summary>
        public int GetLastSessionTime()
        {
            if (Progress.SaveTime > 0) return Progress.SaveTime;

            return DateTimeUtils.GetCurrentTime();
        }

        /// <summary>
        /// Listeners run before isReady becomes true, so a handler that checks isReady still sees
        /// false.
        /// </summary>
        public void ReadAll()
        {
            data = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
            
            if (OnUserProgressLoaded != null)
                OnUserProgressLoaded();

            isReady = true;

            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("DEVICE ID: " + SystemInfo.deviceUniqueIdentifier);
            }
        }

        /// <summary>
        /// SaveAll sets this before starting its thread, and Save clears it on that thread; while
        /// it is set, SaveAll calls are dropped rather than queued.
        /// </summary>
        bool waitWritting;
        /// <summary>
        /// Does nothing in Match3Scene unless fromMatch3 is true, while WaitForReapply is set, or
        /// while an ActionManager action is running.
        /// </summary>
        public void SaveAll(bool fromMatch3 = false)
        {
            if (!fromMatch3 && MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Match3Scene")
            {
                return;
            }

            if (WaitForReapply)
                return;
            
            if (ActionManager.HasInstance && ActionManager.Instance.IsRunning)
                return;
            
            if (waitWritting)
                return;

            // Runs first, so both the upload and the JSON reflect whatever it changes.
            data.Update();
            waitWritting = true;
            
            GameServer.Instance.UploadSave(data);
            // Turned to text here, on the main thread, as the game goes on changing data while the
            // thread writes the file.
            string json = JsonUtility.ToJson(data);
            Thread thread = new Thread(() => Save(json));
            thread.Start();
        }

        /// <summary>
        /// Clearing waitWritting here, after the write returns, lets the next SaveAll through.
        /// </summary>
        void Save(string json)
        {
            GlobalStorageController.Instance.LocalStorage.WriteLocalSaves(json);
            waitWritting = false;
        }

        /// <summary>
        /// A record whose name matches is updated in place instead of adding a second one;
        /// IdleEnabled is false when the character has no AI.
        /// </summary>
        public void AddCharactersInCache(BaseCharacter chr)
        {
            List<CharacterData.SCharacter> characters = data.SceneData.cd.сharacters;

            CharacterData.SCharacter foundCharacter = characters.Find(x => x.CharacterName == chr.characterName);

            bool newRecord = false;
            if (foundCharacter == null)
            {
                foundCharacter = new CharacterData.SCharacter();
                newRecord = true;
            }

            foundCharacter.CharacterName = chr.characterName;
            foundCharacter.IdleEnabled = (chr.CharacterAI != null ? chr.CharacterAI.IsEnabled : false);
            foundCharacter.Position = chr.GetPosition();

            if (newRecord)
            {
                characters.Add(foundCharacter);
            }

        }

        /// <summary>
        /// Removes only the first record with a matching name and does nothing when there is none.
        /// </summary>
        public void RemoveCharacterFromCache(BaseCharacter chr)
        {
            List<CharacterData.SCharacter> characters = data.SceneData.cd.сharacters;

            int foundIndex = characters.FindIndex(x => x.CharacterName == chr.characterName);

            if (foundIndex != -1)
            {
                characters.RemoveAt(foundIndex);
            }

        }

        public bool HasCharacterInCache(string characterName)
        {
            List<CharacterData.SCharacter> characters = data.SceneData.cd.сharacters;

            int foundIndex = characters.FindIndex(x => x.CharacterName == characterName);

            return (foundIndex != -1);
        }

        public void SpawnSavedCharacters()
        {
            data.SceneData.cd.Apply();
        }

        public bool SaveExists()
        {
            // Checks only the main save file, not data_copy.json.
            return System.IO.File.Exists(Application.persistentDataPath + "/" + SAVE_FILENAME);
        }
        
    }
}
