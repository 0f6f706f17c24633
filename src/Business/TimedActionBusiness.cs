/*
 * Asset-creatable timed business that passes its actions to the base and returns an empty string
 * as cloud text.
 */
#pragma warning disable 2649, 0649, 0108
using UnityEngine;

namespace Business
{
    [CreateAssetMenu(menuName = "Business/TimedActionBusiness")]
    public class TimedActionBusiness : TimedBusinessItem
    {
        public override void Action()
        {
            base.Action();
        }

        public override string GetCloudInfo()
        {
            return string.Empty;
        }

        public override void CloudAction()
        {
            base.CloudAction();
        }
    }
}
