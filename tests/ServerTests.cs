/*
 * Runs the game's login, purchase check, paid purchase and cloud save against a local game server
 * listening on a free port. LocalServerFixture starts that server once per test class through
 * xUnit's IClassFixture and rewrites the general settings so that every server URL points at it.
 * It disposes the server when the class is done. Each ServerTests instance recreates the
 * splash-scene objects and starts the GameServer updater, and every test logs in first so that an
 * account is in place. The server's Requests list records the request names it received, which the
 * tests check to show a call reached it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One game server stand-in for the class, on a free port; the game's settings are pointed at it
    /// as the data file points them at the usual port. GameServer is the game's process-wide client.
    /// </summary>
    public sealed class LocalServerFixture : IDisposable
    {
        public readonly LocalGameServer Server;

        public LocalServerFixture()
        {
            Server = new LocalGameServer(FreePort()).Start();
            PointAt(Server.BaseUrl);
        }

        /// <summary>Points the game's server settings at url (all environments, both protocols).</summary>
        public static void PointAt(string url)
        {
            // Quoting the url once lets the same JSON string go into both arrays.
            url = "\"" + url + "\"";
            // FromJsonOverwrite changes only the fields named in the JSON, so the rest of the
            // general settings keep their values; each array gets three copies of the url, one per
            // environment.
            JsonUtility.FromJsonOverwrite("{\"serverBaseUrls\":[" + url + "," + url + "," + url + "],\"mirrorServerBaseUrls\":["
                + url + "," + url + "," + url + "]}", ResourceManager.GetGeneralSettings());
        }

        public static int FreePort()
        {
            // Port 0 asks the operating system for any free loopback port, and the listener stops
            // right away so the port is left unbound.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>The online login and the purchase check, through the game's own GameServer.</summary>
    public class ServerTests : GameTest, IClassFixture<LocalServerFixture>
    {
        readonly LocalGameServer _server;

        public ServerTests(LocalServerFixture fixture)
        {
            // xUnit makes one ServerTests per test but shares the one fixture, so every test of
            // the class talks to the same server and sees the Requests it has piled up.
            _server = fixture.Server;
            // The splash scene's objects the login rests on: the scene and bundle loaders, and the API
            // with its updater.
            Host.CreateRoot<SceneLoader>("SceneLoader");
            Host.CreateRoot<AssetBundlesLoader>("AssetBundlesLoader");
            Host.CreateRoot("GameServerAPI", typeof(GameServerAPI), typeof(GameServerUpdater));
            GameServer.Instance.StartUpdater();
        }

        void LogIn()
        {
            bool done = false;
            // Login reports back through its callback; RunUntil advances frames until the flag is
            // set and returns false if it gives up, which fails the assert with the message.
            GameServer.Instance.Login(() => done = true);
            Assert.True(RunUntil(() => done), "login did not answer");
        }

        [Fact]
        public void Login_NewPlayerGetsAnAccountThatTheGameKeeps()
        {
            LogIn();

            var account = GameServer.Instance.CurrentServerAcountData;
            Assert.True(GameServer.Instance.IsOnline());
            Assert.False(string.IsNullOrEmpty(account.Session));
            // The token from the server is also kept locally as the game token.
            Assert.Equal(account.Token, GlobalStorageController.Instance.LocalStorage.GetGameToken());
            Assert.Contains("link.login", _server.Requests);
        }

        [Fact]
        public void PurchaseCheck_RefusedByTheServerReachesTheCallerAsFailed()
        {
            LogIn();
            ValidationResult? result = null;

            GameServer.Instance.ValidatePurchase(new DepositDTO { platform = "android", receipt = "r1", amount = 0.99f, iso = "USD" },
                r => result = r);

            Assert.True(RunUntil(() => result.HasValue), "purchase check did not answer");
            // The fixture server refuses this check, and the game passes that refusal on as
            // Failed.
            Assert.Equal(ValidationResult.Failed, result);
        }

        [Fact]
        public void PurchaseCheck_UnreachableServerComesBackAsErrorSoThePurchaseWaits()
        {
            LogIn();
            ValidationResult? result = null;

            // A newly probed port has nothing listening, so the request cannot connect.
            LocalServerFixture.PointAt("http://127.0.0.1:" + LocalServerFixture.FreePort() + "/");
            try
            {
                GameServer.Instance.ValidatePurchase(new DepositDTO { platform = "android", receipt = "r2" }, r => result = r);
                // The wait is not asserted, so a timeout leaves result null and fails the Error
                // check below.
                RunUntil(() => result.HasValue);
            }
            finally
            {
                // Restoring the url in finally keeps the shared server reachable for the class's
                // other tests, even when the call throws.
                LocalServerFixture.PointAt(_server.BaseUrl);
            }

            Assert.Equal(ValidationResult.Error, result);
        }

        [Fact]
        public void Purchase_PaidInTheStoreButRefusedByTheServerIsNotGranted()
        {
            LogIn();
            var shop = new Shop();

            // The next store purchase is marked paid, so the outcome rests on the server's
            // verification, which refuses it.
            UnityEngine.Purchasing.StandIn.Billing.NextPurchasePaid = true;
            Assert.Equal(TXN_RESULT.Refused, shop.Buy());

            Assert.Contains("purchase.verification", _server.Requests);
            Assert.False(shop.Storage.IAPHistory.IsDepositor());
        }

        [Fact]
        public void CloudSave_UploadedProgressComesBackFromTheServer()
        {
            LogIn();
            var save = new SaveUserData(false);
            save.progressData.Match3Level = 17;
            save.progressData.SaveTime = 1234;

            GameServer.Instance.UploadSave(save);
            // The upload has answered once InProgressSaveRequestBody is back to null.
            Assert.True(RunUntil(() => GameServer.Instance.CurrentServerAcountData.InProgressSaveRequestBody == null), "upload did not answer");
            SaveResponse loaded = null;
            GameServer.Instance.LoadSave(GameServer.Instance.CurrentServerAcountData, r => loaded = r);
            Assert.True(RunUntil(() => loaded != null), "load did not answer");

            Assert.Contains("state.save", _server.Requests);
            // Both the level and the save time must come back from the server unchanged.
            Assert.Equal(17, loaded.data.state.progressData.Match3Level);
            Assert.Equal(1234, loaded.data.state.progressData.SaveTime);
        }
    }
}
