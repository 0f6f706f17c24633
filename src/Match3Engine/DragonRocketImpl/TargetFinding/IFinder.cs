/*
 * Target finder that fills a caller's list given a count, a slot blacklist and the field, and can
 * be destroyed.
 */
using System.Collections.Generic;

namespace Match3Engine.DragonRocketImpl.TargetFinding
{
  public interface IFinder<T>
  {
    void Get(ref List<T> result, int count, List<Slot> blacklist, FieldAssistant field);
    void Destroy();
  }
}
