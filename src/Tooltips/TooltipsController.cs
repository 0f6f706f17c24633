/*
 * Singleton that loads the tooltip database from asset bundles at init and caches the stored
 * rate-us and follow-us flags. The flags are read only there, so later changes to stored progress
 * are not seen through this controller. ShowTooltip shows the first ready entry in list order.
 * ShowRandomTooltip shows an entry chosen without checking readiness. GetTooltip looks an entry up
 * by exact type.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace Tooltips
{
    public class TooltipsController : MonoSingleton<TooltipsController>
    {
        public TooltipDatabase tooltipsDatabase;

        private bool everRatedUs;

        private bool everFollowUs;

        public bool EverRatedUs { get { return everRatedUs; } }

        public bool EverFollowUs { get { return everFollowUs; } }

        protected override void Init()
        {
            base.Init();
            everRatedUs = MonoSingleton<StorageController>.Instance.Progress.EverRatedUs;
            everFollowUs = MonoSingleton<StorageController>.Instance.Progress.EverFollowUs;

            tooltipsDatabase = MonoSingleton<AssetBundlesLoader>.Instance.GetTooltipsAsset(null, "Tooltips");
        }

        public void ShowRandomTooltip()
        {
            // The int overload of Random.Range excludes the upper bound, so any index in the list
            // can be picked; IsReady is not consulted.
            var tooltipData = tooltipsDatabase.tooltips[UnityEngine.Random.Range(0, tooltipsDatabase.tooltips.Count)];
            tooltipData.Show();
        }

        public void ShowTooltip()
        {
            // List order acts as priority: only the first ready tooltip is shown per call.
            foreach (var tooltipData in tooltipsDatabase.tooltips)
            {
                if (tooltipData.IsReady())
                {
                    tooltipData.Show();
                    break;
                }
            }
        }

        public T GetTooltip<T>() where T : TooltipData
        {
            // Matches the exact runtime type, so GetTooltip<TooltipOpenJournal>() does not return
            // a TooltipOpenQuests. Returns null when none match.
            return tooltipsDatabase.tooltips.Find(x => x.GetType() == typeof(T)) as T;
        }
    }
}
