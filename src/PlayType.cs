/// <summary>
/// Where a rewarded video is offered: on the map, for more lives, to try a level again, when out
/// of moves. The value indexes the ad settings and the saved ad cooldowns, so the order is fixed.
/// </summary>
public enum PlayType
{
    OnScene,
    OnGetMoreLives,
    OnTryAgainLevel,
    OnOutOfMoves
}
