/*
 * Event handler that says whether a try-again offer can show, and receives separate try-again and
 * exit callbacks.
 */
using System;

namespace Match3Engine.Core.EventSystem
{
  public interface ITryAgainHandler : IEventHandler
  {
    bool CanShow();

    void Exit(Action tryAgain, Action exit);
  }
}
