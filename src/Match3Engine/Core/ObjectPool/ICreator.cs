/*
 * Factory that produces a new pool object.
 */
namespace Match3Engine.Core.ObjectPool
{
  public interface ICreator
  {
    IPoolObject Create();
  }
}
