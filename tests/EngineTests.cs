/*
 * Drives game components through the host's frame clock and checks the engine behaviour they rely
 * on: saved prefs that outlive a Host.Reset, UIUpdater timing, logo coroutine delays and their
 * stop on deactivation, a destroyed object comparing equal to null, and a JSON save round trip.
 * Each test makes its own roots with Host.CreateRoot and moves time only with RunFrame, RunFrames
 * or a reset, so the frame counts are the timings under test, at 60 frames per second.
 */
using Dorbero.Loader;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The engine stand-in's frame loop, coroutines, object identity and JsonUtility, through game code.</summary>
    public class EngineTests : GameTest
    {
        [Fact]
        public void PlayerPrefs_LevelAttemptIdSurvivesARestartUntilCleared()
        {
            var ids = new Match3Internal();
            // This id, for level 5 of the Default type with an empty string, is the value compared
            // below.
            string id = ids.GetInternalId(Match3Engine.Match3Type.Default, "", 5);

            Host.Reset();                       // a new session reads the saved prefs
            // A fresh Match3Internal made after the reset returns the same id, so the id came from
            // saved prefs and not from instance state.
            Assert.Equal(id, new Match3Internal().GetInternalId(Match3Engine.Match3Type.Default, "", 5));
            // Level 6 gets a different id, so ids are kept per level.
            Assert.NotEqual(id, ids.GetInternalId(Match3Engine.Match3Type.Default, "", 6));

            ids.ClearId(Match3Engine.Match3Type.Default, "", 5);
            // After ClearId, asking again for level 5 yields a new id.
            Assert.NotEqual(id, ids.GetInternalId(Match3Engine.Match3Type.Default, "", 5));
        }

        [Fact]
        public void FrameLoop_UIUpdaterCallsItsActionOnTheNextFrameThenEveryDelay()
        {
            var updater = Host.CreateRoot<UIUpdater>("Updater");
            int calls = 0;
            updater.StartUpdater(() => calls++, 0.1f);

            // The first call comes on the very next frame, before any delay has passed.
            Host.RunFrame();
            Assert.Equal(1, calls);
            Host.RunFrames(5);                  // 5/60 s < 0.1 s
            Assert.Equal(1, calls);
            // Two more frames make 7/60 ≈ 0.117 s since the first call, past the 0.1 s delay, so
            // the second call fires.
            Host.RunFrames(2);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void Coroutine_LogoAnimationRaisesStartAfterItsDelayAndFinishAfterItsDuration()
        {
            var logo = Host.CreateRoot<UIAnimationLogo>("Logo");
            logo.startDelay = 0.5f;
            logo.duration = 1f;
            int started = 0, finished = 0;
            logo.OnStart.AddListener(() => started++);
            logo.OnFinish.AddListener(() => finished++);

            // 25 frames are about 0.417 s, still inside the 0.5 s start delay.
            Host.RunFrames(25);
            Assert.Equal(0, started);
            // 35 frames in all are about 0.583 s, so OnStart has fired once but the 1 s duration
            // has not yet run out.
            Host.RunFrames(10);
            Assert.Equal(1, started);
            Assert.Equal(0, finished);
            // 95 frames in all are about 1.583 s, past the 1.5 s of delay plus duration.
            Host.RunFrames(60);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void Coroutine_LogoAnimationStopsWhenItsObjectIsSwitchedOff()
        {
            var logo = Host.CreateRoot<UIAnimationLogo>("Logo");
            logo.startDelay = 0.1f;
            logo.duration = 0.1f;
            int finished = 0;
            logo.OnFinish.AddListener(() => finished++);

            // One frame starts the coroutine, and switching the object off must then end it,
            // because the next 60 frames would otherwise cover the 0.2 s of delay plus duration.
            Host.RunFrame();
            logo.gameObject.SetActive(false);
            Host.RunFrames(60);
            Assert.Equal(0, finished);
        }

        [Fact]
        public void ObjectIdentity_MessagesManagerIsMadeAnewAfterItsObjectIsDestroyed()
        {
            var first = MessagesManager.Instance;
            Object.Destroy(first.gameObject);
            Assert.True(first != null);         // Destroy waits for the end of the frame
            Host.RunFrame();

            // Instance builds a new manager because the old one now counts as null.
            var second = MessagesManager.Instance;
            // The kept reference equals null through UnityEngine.Object's overloaded equality once
            // the frame has ended.
            Assert.True(first == null);
            Assert.NotSame(first, second);
            Assert.True(second != null);
        }

        [Fact]
        public void JsonUtility_LocalSaveComesBackInANewSession()
        {
            Host.CreateRoot<AssetBundlesLoader>("AssetBundlesLoader");   // reading a save asks it for the currency settings
            var save = new SaveUserData(false);
            save.progressData.Match3Level = 42;
            // Zeros and the order of the elements must both survive the round trip.
            save.progressData.Boosters = new[] { 3, 0, 7 };
            new LocalStorage().WriteLocalSaves(save);

            var loaded = new LocalStorage().GetLocalSaves();

            Assert.NotNull(loaded);
            Assert.Equal(42, loaded.progressData.Match3Level);
            Assert.Equal(new[] { 3, 0, 7 }, loaded.progressData.Boosters);
        }
    }
}
