/*
 * Stores event batches as files under the app's persistent data folder, with one subfolder per
 * session and one timestamped file per batch, and reads them back for sending. SaveEvents writes
 * on a new background thread and queues its callback under a lock, and GetSaveActions later hands
 * those callbacks to the caller's thread. jsonPaths is the send queue: Init and ReadEvents fill it
 * from disk, GetSendData turns it into RequestData, and RemoveEvents deletes files once they are
 * sent. A file ends in .dat when IsEncrypt was on at write time and is read back by that
 * extension, so a folder can hold both formats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Backoffice
{
    public class MobileBackofficeStorage : IBackofficeStorage
    {
        public bool IsEncrypt { get; set; }
        protected string directoryPath;
        /// <summary>
        /// Full paths of files waiting to be sent, added by ReadEvents without duplicates; files
        /// written by SaveEvents join it only when ReadEvents runs again.
        /// </summary>
        protected List<string> jsonPaths = new List<string>();

        /// <summary>
        /// Filled by save threads and also used as the lock object that guards it.
        /// </summary>
        protected List<Action> m_SaveActions = new List<Action>();
        // The save threads add to m_SaveActions under its lock; GetSaveActions moves them here,
        // and the caller takes out the ones it runs on its own thread.
        private List<Action> m_ReadyActions = new List<Action>();

        /// <summary>
        /// Must run before any other call, since every path is built from directoryPath; it also
        /// queues files left on disk from earlier runs.
        /// </summary>
        public void Init(string directoryPath)
        {
            this.directoryPath = directoryPath;
            ReadEvents();
        }

        /// <summary>
        /// Returns the same m_ReadyActions list on every call rather than a copy, so any actions
        /// the caller leaves in it come back again next time.
        /// </summary>
        public List<Action> GetSaveActions()
        {
            lock (m_SaveActions)
            {
                m_ReadyActions.AddRange(m_SaveActions);
                m_SaveActions.Clear();
            }

            return m_ReadyActions;
        }

        /// <summary>
        /// persistentDataPath is read on the calling thread because Unity's Application properties
        /// are main-thread only; serializing and writing then happen on a new thread, so the caller
        /// does not wait for disk I/O.
        /// </summary>
        public void SaveEvents(object[] events, string sessionId, Action callback = null)
        {
            var rootPath = Application.persistentDataPath;
            var thread = new Thread(() =>
            {
                var json = SerializeHelper.ToJson(events);
                var directory = GetPath(rootPath, directoryPath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                var sessionDirectory = $"{directory}/{sessionId}";
                if (!Directory.Exists(sessionDirectory))
                {
                    Directory.CreateDirectory(sessionDirectory);
                }

                // The file is named from the local time down to ten-thousandths of a second, in
                // month, day, year, hour, minute, second order.
                var fileName = $"{sessionDirectory}/{DateTime.Now:MM_dd_yyyy_HH_mm_ss_ffff}";
                if (IsEncrypt)
                {
                    File.WriteAllBytes($"{fileName}.dat", SerializeHelper.Encrypt(json));
                }
                else
                {
                    File.WriteAllText($"{fileName}.json", json);
                }

                // The callback is not run on this thread; it waits in m_SaveActions until
                // GetSaveActions collects it.
                if (callback != null)
                {
                    lock (m_SaveActions)
                    {
                        m_SaveActions.Add(callback);
                    }
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Creates the root folder if it is missing, then queues every file inside each session
        /// subfolder. Files directly in the root, such as debuglog.json, are never queued because
        /// only subfolders are scanned.
        /// </summary>
        public void ReadEvents()
        {
            var directory = GetPath(Application.persistentDataPath, directoryPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var directories = Directory.GetDirectories(directory);
            for (int i = 0; i < directories.Length; i++)
            {
                var sessionPath = directories[i];
                var files = Directory.GetFiles(sessionPath);
                for (int j = 0; j < files.Length; j++)
                {
                    string file = files[j];
                    if (!jsonPaths.Contains(file))
                    {
                        jsonPaths.Add(file);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the sent file and also the session folder once that folder has no files left.
        /// </summary>
        public void RemoveEvents(string pack)
        {
            var fileInfo = new FileInfo(pack);
            var dirInfo = fileInfo.Directory;
            fileInfo.Delete();
            if (dirInfo.Exists && dirInfo.GetFiles().Length == 0)
            {
                dirInfo.Delete();
                jsonPaths.Remove(pack);
            }
        }

        /// <summary>
        /// Returns an empty string for a missing file, which GetSendData then skips; .dat files are
        /// decoded with Decrypt and any other file is read as plain text.
        /// </summary>
        public string GetEventPack(string jsonPath)
        {
            string pack = string.Empty;
            if (File.Exists(jsonPath))
            {
                FileInfo fileInfo = new FileInfo(jsonPath);
                if (fileInfo.Extension == ".dat")
                {
                    pack = SerializeHelper.Decrypt(File.ReadAllBytes(jsonPath));
                }
                else
                {
                    pack = File.ReadAllText(jsonPath);
                }
            }

            return pack;
        }

        /// <summary>
        /// Keeps debuglog.json one JSON array by cutting the last character, the closing bracket,
        /// and appending ',' + log + ']', so [A] becomes [A,B]. A missing or empty file starts a
        /// new array. The whole file is read and rewritten for every entry, and the folder must
        /// already exist, which ReadEvents ensures during Init.
        /// </summary>
        public void SaveLog(string log)
        {
            var file = GetPath(Application.persistentDataPath, directoryPath, "debuglog.json");
            if (!File.Exists(file))
            {
                File.WriteAllText(file, '[' + log + ']');
            }
            else
            {
                var data = File.ReadAllText(file);
                if (!String.IsNullOrEmpty(data))
                {
                    data = data.Substring(0, data.Length - 1);
                    data += ',' + log + ']';
                    File.WriteAllText(file, data);
                }
                else
                {
                    File.WriteAllText(file, '[' + log + ']');
                }
            }
        }

        /// <summary>
        /// Joins the parts with '/', so ("root", "a", "b") gives "root/a/b".
        /// </summary>
        protected string GetPath(string root, params string[] folders)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(root);
            for (int i = 0; i < folders.Length; i++)
            {
                builder.Append('/');
                builder.Append(folders[i]);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads every queued file into memory on each call; missing or empty files are skipped, so
        /// the list can be shorter than jsonPaths.
        /// </summary>
        public virtual List<RequestData> GetSendData()
        {
            var packs = new List<RequestData>();
            for (int i = 0; i < jsonPaths.Count; i++)
            {
                var jsonPath = jsonPaths[i];
                var pack = GetEventPack(jsonPath);
                if (!string.IsNullOrEmpty(pack))
                {
                    packs.Add(new RequestData(jsonPath, pack));
                }
            }

            return packs;
        }
    }
}
