// Stand-in helper shared by the outside-SDK stand-ins (Facebook, store, ads, sign-in): an SDK answers
// a call later, not inside the call, so answers are queued here and run on the next frame of the
// engine stand-in by a hidden object kept across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SdkStandIn
{
    internal static class SdkCallbacks
    {
        static readonly List<Action> queue = new List<Action>();
        static SdkCallbackRunner runner;

        // A host reset ends the run: answers still waiting are dropped.
        static SdkCallbacks()
        {
            UnityEngine.StandIn.Host.Resetting += () =>
            {
                queue.Clear();
                runner = null;
            };
        }

        public static void NextFrame(Action action)
        {
            if (action == null) return;
            if (runner == null)
            {
                GameObject go = new GameObject("[SdkCallbacks]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<SdkCallbackRunner>();
            }
            queue.Add(action);
        }

        internal static void RunQueued()
        {
            if (queue.Count == 0) return;
            Action[] due = queue.ToArray();
            queue.Clear();
            foreach (Action a in due)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal class SdkCallbackRunner : MonoBehaviour
    {
        void Update()
        {
            SdkCallbacks.RunQueued();
        }
    }
}
