/*
 * Object whose state can be captured as a memento and later set from one.
 */
namespace Match3Engine.Memento
{
  public interface IOriginator
  {
    IMemento GetState();

    void SetState(IMemento state);
  }
}
