using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace LogSystem
{
    /// <summary>
    /// Keeps the game's recent log lines from the game's start (GameController makes it as it
    /// wakes) and sends them to the game server ("log", action "logs") when the player reports an
    /// issue, so support sees the session the report came from.
    /// </summary>
    public class LogManager
    {
        private const int MAX_LINES = 500;
        private const string LOG_PATH = "log";

        private static LogManager _instance;

        private readonly Queue<string> _lines = new Queue<string>();

        public static LogManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LogManager();
                }

                return _instance;
            }
        }

        private LogManager()
        {
            Application.logMessageReceived += OnLogMessageReceived;
        }

        /// <summary>
        /// callback gets true when the server took the logs; without a server connection it gets
        /// false and the lines stay for the next try.
        /// </summary>
        public void UploadToServer(Action<bool> callback = null)
        {
            if (!Assets.Scripts.Server.Server.HasInstance)
            {
                EventHelper.SafeCall(callback, false);
                return;
            }

            StringBuilder builder = new StringBuilder();
            foreach (string line in _lines)
            {
                builder.AppendLine(line);
            }

            JSONObject data = new JSONObject();
            data.AddField("id", GameServer.Instance.GetActualId ?? string.Empty);
            data.AddField("version", Application.version);
            data.AddField("log", builder.ToString());

            JSONObject json = new JSONObject();
            json.AddField("action", "logs");
            json.AddField("data", data);

            Assets.Scripts.Server.Server.Instance.Request(LOG_PATH, json, (result, error) =>
            {
                bool sent = error == null;
                if (sent)
                {
                    _lines.Clear();
                }

                EventHelper.SafeCall(callback, sent);
            });
        }

        private void OnLogMessageReceived(string condition, string stackTrace, UnityEngine.LogType type)
        {
            string line = type == UnityEngine.LogType.Error || type == UnityEngine.LogType.Exception
                ? string.Format("[{0}] {1}\n{2}", type, condition, stackTrace)
                : string.Format("[{0}] {1}", type, condition);

            _lines.Enqueue(line);
            while (_lines.Count > MAX_LINES)
            {
                _lines.Dequeue();
            }
        }
    }
}
