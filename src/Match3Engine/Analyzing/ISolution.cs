/*
 * A command that can also be copied, so each copy can be done and undone separately.
 */
using Match3Engine.Core.Command;

namespace Match3Engine.Analyzing
{
  public interface ISolution : ICommand
  {
    ISolution Clone();
  }
}
