/*
 * Event handler for using a booster on a slot and for buying boosters, each with a count.
 */
#pragma warning disable 109
namespace Match3Engine.Core.EventSystem
{
  public interface IBoosterHandler : IEventHandler
  {
    void UseBooster(BoosterType type, int count, Slot slot);
    void BuyBooster(BoosterType type, int count);
  }
}
#pragma warning restore 109
