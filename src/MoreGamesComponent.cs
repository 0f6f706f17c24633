/*
 * Shows one item's image. GoToURL sends an analytics event with the current level, the item's name
 * and the whole item list, then opens the item's platform URL. SetData must run before GoToURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesComponent : MonoBehaviour
{
    [SerializeField] private Image _itemTemplate = null;

    private ItemInfo _item;
    private MoreGamesDatabase _settings;

    public void SetData(ItemInfo item, MoreGamesDatabase settings)
    {
        _settings = settings;
        _item = item;
        _itemTemplate.sprite = item.imageLink.GetSource();
    }

    public void GoToURL()
    {
        var dto = new DTOMoreGames(MonoSingleton<GameController>.Instance.GetMatch3Level(), _item.name, _settings.items);
        MonoSingleton<AnalyticsController>.Instance.Call<IMoreGamesHandler>(x => x.MoreGamesAction(dto));
        Application.OpenURL(_item.GetUrl());
    }
}
