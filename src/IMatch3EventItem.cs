/*
 * Lets an event item provide the match-3 task logic for its level.
 */
using Match3Engine;

public interface IMatch3EventItem
{
	Match3TaskLogic GetMatch3Logic();
}
