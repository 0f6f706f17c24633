/*
 * Poolable object that is also a memento originator, with hooks for entering and leaving the pool
 * and for destruction.
 */
using Match3Engine.Memento;

namespace Match3Engine.Core.ObjectPool
{
  public interface IPoolObject : IOriginator
  {
    void OnPoolEnter();
    void OnPoolExit();

    void Destroy();
  }
}
