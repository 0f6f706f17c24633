/*
 * Event handler for buying a lizzard deal with a price, count and product action id.
 */
namespace Match3Engine.Core.EventSystem
{
  public interface ILizzardRunAwayHandler : IEventHandler
  {
    void BuyLizzardDeal(int price, int count, int product_action_id);
  }
}
