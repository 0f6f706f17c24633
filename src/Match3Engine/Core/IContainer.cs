using UnityEngine;

namespace Match3Engine.Core
{
  /// <summary>
  /// Interface of container that contais something.
  /// </summary>
  public interface IContainer<T> where T : class
  {
    /// <summary>
    /// Content inside container.
    /// </summary>
    T Content { get; }

    /// <summary>
    /// Place something inside container.
    /// </summary>
    /// <param name="content">New content of container.</param>
    void Insert(T content);

    /// <summary>
    /// Remove content from  container
    /// and return it.
    /// </summary>
    /// <returns></returns>
    T Extract();
  }
}
