/*
 * Event handler called when a reward is skipped.
 */
namespace Match3Engine.Core.EventSystem
{
  public interface ISkipRewardEventHandler : IEventHandler
  {
    void OnSkipReward();
  }
}
