/*
 * Event handler for an unlimited booster of a given type and duration.
 */
namespace Match3Engine.Core.EventSystem
{
  public interface IUnlimitedBoosterHandler : IEventHandler
  {
    void UseUnlimitedBooster(BoosterType type, int duration);
  }
  
}
