/*
 * Lets an event item report the segment it belongs to.
 */
namespace InGameEvents
{
  public interface ISegmentedEventItem
  {
    Segment GetSegment();
  }
}
