/*
 * Tests whether the position x, y on the field matches.
 */
namespace Match3Engine.Logic.FieldAnalyzing
{
  public interface IMarker
  {
    bool Match( int x, int y, FieldAssistant fieldAssistant);
  }
}
