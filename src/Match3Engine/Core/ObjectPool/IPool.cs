/*
 * Object pool where Pop, plain or typed, takes an object out given a memento state, and Push hands
 * one back.
 */
using Match3Engine.Memento;

namespace Match3Engine.Core.ObjectPool
{
  public interface IPool
  {
    IPoolObject Pop(IMemento state);
    T Pop<T>(IMemento state) where T: IPoolObject;
    void Push(IPoolObject item);
  }
}
