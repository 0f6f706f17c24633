/*
 * Reversible action, where Do applies it and Undo reverts it.
 */
namespace Match3Engine.Core.Command
{
  public interface ICommand
  {
    void Do();

    void Undo();
  }
}
