/*
 * Saved state that writes itself back into an originator.
 */
namespace Match3Engine.Memento
{
  public interface IMemento
  {
    void Restore(IOriginator originator);
  }
}
