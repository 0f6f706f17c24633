/*
 * Action and CloudAction only defer to DailyActionBusiness, so the daily limit and reward come
 * from the base class, and this class only changes the cloud label.
 */
#pragma warning disable 2649, 0649
using static App;
using UnityEngine;

namespace Business
{
    /// <summary>
    /// Daily business whose cloud shows only a ready/not-ready label, with no amount.
    /// </summary>
    [CreateAssetMenu(menuName = "Business/RouletteBusiness")]
    public class RouletteDailyActionBusiness : DailyActionBusiness
    {
        public override void Action()
        {
            base.Action();
        }

        public override string GetCloudInfo()
        {
            // The label follows the inherited Ready, so it switches whenever the base class's
            // daily state changes.
            if (Ready())
            {
                return Language.Get("AdsBanner.Ready", "Business");
            }
             return Language.Get("AdsBanner.NotReady", "Business");
        }

        public override void CloudAction()
        {
            base.CloudAction();
        }
    }
}
