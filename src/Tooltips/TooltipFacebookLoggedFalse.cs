/*
 * Base tooltip that is ready only when the player is not logged in to Facebook and the current
 * match-3 type, key and level satisfy the configured comparison.
 */
using UnityEngine;

namespace Tooltips
{
    public abstract class TooltipFacebookLoggedFalse : TooltipData
    {
        public ComparerType comparerType;
        public LevelCondition levelInfo;

        public override bool IsReady()
        {
            bool fbState = !FacebookActions.IsFacebookLoggedIn();

            return fbState
                   && levelInfo.IsReady(comparerType, Match3Engine.LevelLoadController.Match3Type, Match3Engine.LevelLoadController.LevelKey, Match3Engine.LevelLoadController.CurrentLevel);
        }
    }
}
