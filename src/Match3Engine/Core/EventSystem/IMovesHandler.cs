/*
 * Moves event handler: the starting count, each change from a previous to a new value, and buying
 * a moves deal with price, count and product action id.
 */
using UnityEngine;

namespace Match3Engine.Core.EventSystem
{
  public interface IMovesHandler : IEventHandler
  {
    void StartLevel(int startMoves);
    void MovesChanged(int prevScores, int newScores); 
    void BuyMovesDeal(int price, int count, int product_action_Id);
  }
}
