/*
 * Marker with a priority that also builds a hint for a position on the field.
 */
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Hint
{
  public interface IHintMarker : IMarker
  {
    int Priority{ get; }

    Hint GetHint(int x, int y, FieldAssistant fieldAssistant);
  }
}
