/*
 * Filter that fills a caller's result list, passed by ref, from an input list of another item
 * type.
 */
using System.Collections.Generic;

namespace Match3Engine.Core.Filtering
{
  public interface IFilter<TIn, TOut>
  {
    void Filtrate(ref List<TOut> result, List<TIn> itemlist);
  }
}
