namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// An action on one building of the map, named by BuildingName.
    /// </summary>
    internal abstract class ActionBuildingBase : ActionBase
    {
        public string BuildingName;

        /// <summary>
        /// The building of the current location; null when the location has none of that name.
        /// </summary>
        protected Building Building
        {
            get { return MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(BuildingName); }
        }
    }
}
