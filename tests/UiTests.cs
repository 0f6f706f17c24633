using UnityEngine;
using UnityEngine.EventSystems.StandIn;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The UI stand-ins: a click reaches the handler the game wired in code; the back key closes the top window.</summary>
    public class UiTests : GameTest
    {
        [Fact]
        public void ButtonClick_CurrencyItemRunsOnlyTheLastActionItWasGiven()
        {
            var item = Host.CreateRoot<UICurrencyItem>("Coins");
            int first = 0, last = 0;
            item.SetButtonAction(() => first++);
            item.SetButtonAction(() => last++);

            Assert.True(Pointer.Click(item.currencyButton.gameObject));
            Assert.Equal(0, first);
            Assert.Equal(1, last);

            item.currencyButton.interactable = false;
            Pointer.Click(item.currencyButton.gameObject);
            Assert.Equal(1, last);
        }

        [Fact]
        public void BackButton_ClosesOnlyTheWindowOpenedLast()
        {
            var ui = Host.CreateRoot<UIMainController>("UI");
            var first = ui.GetWindow("UpdatePopup");
            var last = ui.GetWindow("LostConnection");
            first.OpenWindow();
            last.OpenWindow();
            Host.RunFrames(60);

            Input.StandIn.SetKey(KeyCode.Escape, true);
            Host.RunFrame();
            Input.StandIn.SetKey(KeyCode.Escape, false);
            Host.RunFrames(60);

            Assert.True(last.IsWindowCompletelyClosed());
            Assert.True(first.IsWindowVisible());
        }
    }
}
