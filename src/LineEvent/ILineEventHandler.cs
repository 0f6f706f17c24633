/*
 * Analytics handler that receives data objects for line show-up and line progress.
 */
using LineEvent;

namespace LineEvent
{
  public interface ILineEventHandler : IAnalyticsHandler
  {
    void LineShowUp(DTOLineShowUp data);
    void LineProgress(DTOLineProgress data);
  }
}
