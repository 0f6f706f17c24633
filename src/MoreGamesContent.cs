/*
 * Fills the panel with one cloned item per database entry that has a non-empty URL for the current
 * platform, appending each clone as the last sibling. Each time the panel is enabled, it reports
 * an open event with an empty item name.
 */
using System;
using UnityEngine;

public class MoreGamesContent : MonoBehaviour
{
    [SerializeField] private MoreGamesComponent _itemTemplate = null;
    private MoreGamesDatabase settings;

    public void Awake()
    {
        InitItems();
    }

    public void OnEnable()
    {
        // Unity runs Awake before the first OnEnable, so settings is already loaded here.
        var dto = new DTOMoreGames(MonoSingleton<GameController>.Instance.GetMatch3Level(), String.Empty, settings.items);
        MonoSingleton<AnalyticsController>.Instance.Call<IMoreGamesHandler>(x => x.MoreGamesOpen(dto));
    }

    public void InitItems()
    {
        settings = MonoSingleton<AssetBundlesLoader>.Instance.GetMoreGamesSettings(null, "MoreGamesDatabase");
        foreach (var item in settings.items)
        {
            if (!String.IsNullOrEmpty(item.GetUrl()))
            {
                MoreGamesComponent instance = this.InstantiateClone(_itemTemplate, Sibling.SetAsLastSibling);
                instance.SetData(item, settings);
            }
        }
    }
}
