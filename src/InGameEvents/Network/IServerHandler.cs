/*
 * Fetches server events asynchronously and delivers them as an array through a callback.
 */
using System;

namespace InGameEvents.Network
{
  public interface IServerHandler
  {
    void GetEvents(Action<IServerEventData[]> callback);
  }
}
