/*
 * Extends the backoffice storage contract so a typed batch of tracker events can be saved under a
 * session id, with an optional callback.
 */
using System;
using System.Collections.Generic;
namespace CyleTra
{
  public interface ICyleTraStorage : Backoffice.IBackofficeStorage
  {
    void SaveEvents<T>(List<T> events, string sessionId, Action callback = null) where T: TrackerEventParams;
  }
}
