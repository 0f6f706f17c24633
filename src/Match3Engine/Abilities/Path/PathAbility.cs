using Match3Engine.Core.Ability;
using UnityEngine;
using Match3Engine.Utility.Navigation;

namespace Match3Engine.Abilities.Path
{
    /// <summary>
    /// Base for path tiles animals walk along; also a navigation path point.
    /// </summary>
    public abstract class PathAbility : Ability, IPathPoint
    {
        /// <summary>
        /// Update this tile render checking neighbours tiles
        /// </summary>
        public abstract void UpdateBorder();
    }
}
