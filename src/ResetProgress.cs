/*
 * Clears local progress by deleting the files data.json and settings.xml from Unity's persistent
 * data folder. When a Server singleton exists, it first turns on IgnoreServerSave, logs out of
 * Facebook and shows the Facebook button. A second handler sets the server's Cheat flag.
 */
using System.IO;
using Assets.Scripts.Server;
using UnityEngine;
using UnityEngine.UI;

public class ResetProgress : MonoBehaviour
    {
        public Text UUID;
        public Toggle EnableLogs;

        private void Start()
        {
        }
        
        
        public void ResetPr()
        {
            // Without a Server instance the server and Facebook steps are skipped, and only the
            // files are deleted.
            if (MonoSingleton<Server>.HasInstance)
            {
                MonoSingleton<Server>.Instance.IgnoreServerSave = true;
                FacebookActions.FacebookLogout();
                MonoSingleton<SceneLoader>.Instance.ShowFacebookButton();
            }
            
            var directory = new DirectoryInfo(Application.persistentDataPath);
            
            // GetFiles with no search option lists the top folder only, so files in subfolders are
            // kept.
            foreach (var file in directory.GetFiles())
            {
                if ("data.json".Equals(file.Name) || "settings.xml".Equals(file.Name))
                {
                    file.Delete();
                }
            }
        }
        
        public void Cheat()
        {
            // This does nothing when no Server instance exists.
            if (MonoSingleton<Server>.HasInstance) MonoSingleton<Server>.Instance.Cheat = true;
        }
    }
