/*
 * Level target kinds with implicit values 0 to 5, so reordering entries changes any stored
 * numbers.
 */
namespace Match3Engine
{
  public enum FieldTarget
  {
    Score,
    Timer,
    Jelly,
    Collect,
    HiddenElements,
    CollectJuice
  }
}
