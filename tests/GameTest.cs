using System;
using System.IO;
using System.Threading;
using UnityEngine.StandIn;
using Xunit;

// The engine stand-in is static: the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts and ends with a blank engine. The saves folder is one for the whole run, as
    /// the game's own static stores (GlobalStorageController, GameServer) keep the path and account
    /// they first read; it is emptied when a new test class begins.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        static readonly string Saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

        static Type s_Class;

        static GameTest()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                try { Directory.Delete(Saves, true); } catch (IOException) { }
            };
        }

        protected GameTest()
        {
            if (s_Class != GetType() && Directory.Exists(Saves)) Directory.Delete(Saves, true);
            s_Class = GetType();
            Directory.CreateDirectory(Saves);
            Host.PersistentDataPath = Saves;
            Host.Reset();
        }

        /// <summary>Runs frames until the condition holds, for at most the given wall-clock seconds (for HTTP answers).</summary>
        internal static bool RunUntil(Func<bool> condition, double seconds = 10)
        {
            var stop = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > stop) return false;
                Host.RunFrame();
                Thread.Sleep(2);
            }
            return true;
        }

        public virtual void Dispose()
        {
            Host.Reset();
        }
    }
}
