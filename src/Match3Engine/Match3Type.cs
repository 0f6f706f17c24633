/*
 * Level type ids with explicit values, where 1 is unassigned, so stored numbers keep their meaning
 * if entries move.
 */
namespace Match3Engine
{
  public enum Match3Type
  {
    Default = 0,
    Additional = 2,
    Event = 3,
    Training = 4,
    Business = 5,
    Test = 6,
    EventWithOwnCurrency = 7
  }
}
