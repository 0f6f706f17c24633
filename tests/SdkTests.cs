/*
 * Checks how game code reacts to the tween, billing, ads and Facebook sign-in layers it uses. A
 * fade must report its end only when its tween completes, and an unpaid purchase must be cancelled
 * with no deposit recorded. Rewarded video must count as ready only after a test makes it ready,
 * and a Facebook login that comes back negative must be taken as declined. Frame counts assume 60
 * frames per second.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The SDK stand-ins the game's jobs rest on: tweens, billing, ads and Facebook sign-in.</summary>
    public class SdkTests : GameTest
    {
        [Fact]
        public void Tween_FadeTransitionReportsTheEndOnlyWhenItsTweenCompletes()
        {
            var fade = Host.CreateRoot<FadeObjectTransition>("Building");
            fade.meshRenderer = fade.gameObject.AddComponent<MeshRenderer>();
            fade.duration = 0.5f;
            int done = 0;

            fade.AnimateStart(() => done++);
            // 15 frames are 0.25 s, halfway through the 0.5 s fade, so alpha lies between the two
            // ends.
            Host.RunFrames(15);
            Assert.Equal(0, done);
            Assert.InRange(fade.meshRenderer.material.color.a, 0.1f, 0.9f);

            // 35 frames in all are about 0.583 s, past the duration, so the callback has run once
            // and alpha ends at 1.
            Host.RunFrames(20);
            Assert.Equal(1, done);
            Assert.Equal(1f, fade.meshRenderer.material.color.a);
        }

        [Fact]
        public void Billing_UnpaidPurchaseComesBackToTheShopAsCancelledAndGrantsNothing()
        {
            var shop = new Shop();

            // No purchase has been marked paid, so the shop gets Canceled.
            Assert.Equal(TXN_RESULT.Canceled, shop.Buy());
            Assert.False(shop.Storage.IAPHistory.IsDepositor());
        }

        [Fact]
        public void Ads_RewardedVideoIsNotReadyUntilATestMakesOneReady()
        {
            var ironSource = ScriptableObject.CreateInstance<Ads.IronSourceAds>();
            ironSource.Init();
            Host.RunFrame();
            Assert.False(ironSource.IsReady());

            IronSourceStandIn.MakeRewardedVideoReady();
            Assert.True(ironSource.IsReady());
        }

        [Fact]
        public void Facebook_LoginComesBackNotLoggedInAndTheGameTakesItAsDeclined()
        {
            FacebookActions.InitFbSdk();
            Host.RunFrames(2);
            bool? loggedIn = null;
            FacebookActions.OnFbLogin += x => loggedIn = x;

            FacebookActions.LoginToFbWithoutWindow();
            // Waits at most 60 frames for the OnFbLogin callback.
            Host.RunUntil(() => loggedIn.HasValue, 60);

            Assert.False(loggedIn);
            Assert.True(FacebookActions.UserIgnoredFBLogin);
            Assert.False(FacebookActions.IsFacebookLoggedIn());
        }
    }
}
