using UnityEngine.EventSystems.StandIn;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The UI stand-in: a click on a game button reaches the handler the game wired in code.</summary>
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
    }
}
