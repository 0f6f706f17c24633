/*
 * Asset-creatable daily business that uses the inherited per-day limit unchanged.
 */
#pragma warning disable 2649, 0649
using UnityEngine;

namespace Business
{

    [CreateAssetMenu(menuName = "Business/DailyBusiness")]
    public class DailyActionBusiness : DailyBusinessItem
    {
    }
}
