/*
 * Storage contract for backoffice data: initialised with a directory path, it saves logs and
 * per-session event batches, reads them back, lists pending request data and save actions, and
 * removes files by path.
 */
using System;
using System.Collections.Generic;

namespace Backoffice
{
    public interface IBackofficeStorage
    {
        void Init(string directoryPath);

        bool IsEncrypt { get; set; }

        void SaveLog(string log);
        void SaveEvents(object[] events, string sessionId, Action callback = null);
        void ReadEvents();
        void RemoveEvents(string path);
        List<RequestData> GetSendData();
        List<Action> GetSaveActions();
    }
}
