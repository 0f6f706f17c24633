/*
 * String group names passed to NodeGroup to sort tutorial nodes into action, condition or
 * analytics groups.
 */
namespace Match3Engine.FUE
{
    public class FUEAttribute
    {
        #region Fields and Properties
        public const string CONDITION = "Condition";
        public const string ACTION = "Action";
        public const string ANALYTICS = "Analytics";
        #endregion
    }
}
