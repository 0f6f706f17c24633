/*
 * Generic ban list whose items can be banned, unbanned, checked, listed and cleared.
 */
using System.Collections.Generic;

namespace Match3Engine.Utility
{
  public interface IBlacklist<T>
  {
    void Ban(T item);

    void Unban(T item);

    bool Baned(T item);

    List<T> GetList();

    void Clear();
  }
}
