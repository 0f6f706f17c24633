using System.Collections.Generic;
using UnityEngine;

public class UIRewardPopup : UIBaseRewardPopup {
    /// <summary>
    /// Список элементов
    /// </summary>
    public UIHorizontalGridLayout layout;
    /// <summary>
    /// Позиционный лейаут для плюсов
    /// </summary>
    public UIHorizontalGridLayout plusLayout;

    /// <summary>
    /// Элемент-плюс
    /// </summary>
    public GameObject plus;

    /// <summary>
    /// Базовый спейсинг между элементами для максимального количества элементов+1
    /// </summary>
    public float baseSpacing = 140f;

    /// <summary>
    /// Шаг спейсинга на каждый элемент
    /// </summary>
    public float stepSpacing = 20f;

    protected List<UIBaseProduct> gifts = new List<UIBaseProduct>();

    public override void OpenWindow() {
        base.OpenWindow();

        //Чтобы был наверху в иерархии
        transform.SetAsLastSibling();

        if (GiftsPack == null && Products == null) {
            Debug.LogError("GiftsPack and Products are null");
            return;
        }

        gifts.Clear();

        // Создаем наборы для отображения
        for (var i = 0; i < Products.Count; i++) {
            var product = Products[i];

            var p = gameObject.InstantiateClone(product.Source.GetUI(), layout.transform);
            p.Origin = product;
            gifts.Add(p);

            // Pluses go only between items: n products give n-1 pluses, and none without a plus
            // prefab.
            if (i < Products.Count - 1 && plus) {
                gameObject.InstantiateClone(plus.transform, plusLayout.transform);
            }
        }

        // Spacing shrinks by stepSpacing per item: 3 products with defaults give 140 - 60 = 80.
        var spacing = baseSpacing - Products.Count * stepSpacing;
        layout.spacing = new Vector2(spacing, layout.spacing.y);
    }

    public override void CloseWindow() {
        // When GiftsPack is null, only using and tracking the pack is skipped.
        if (GiftsPack != null) {
            GiftsPack.Use();
            GiftsPack.Track(AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD);
        }

        EventHelper.SafeCall(_callback, new PopupCallbackParameters() {
            CallbackType = PopupCallbackType.Accepted
        });

        // The callback fires once as Accepted and is cleared before the base close.
        _callback = null;

        base.CloseWindow();

        // Destroy waits until the end of the frame, so children can still be walked by index here.
        for (var i = 0; i < layout.transform.childCount; i++)
            Destroy(layout.transform.GetChild(i).gameObject);

        for (var j = 0; j < plusLayout.transform.childCount; j++)
            Destroy(plusLayout.transform.GetChild(j).gameObject);

        GiftsPack = null;
    }
}
