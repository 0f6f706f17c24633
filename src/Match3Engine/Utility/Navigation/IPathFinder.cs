/*
 * Fills a caller's list, passed by ref, with a path from start to finish.
 */
using System.Collections.Generic;

namespace Match3Engine.Utility.Navigation
{
  public interface IPathFinder<T>
  {
    void GetPath(T start, T finish, ref List<T> path);
  }
}
