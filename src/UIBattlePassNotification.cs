/*
 * Shows a fly-text notice whenever the tracked soft currency rises. It listens to the
 * currency-change event and also polls in OnUpdateEvent, and lastCurrencyValue holds the last
 * value seen by both paths.
 */
using Products;
using System;
using UnityEngine;
using UnityEngine.UI;
using ControlledLayout;
using TMPro;

//Плашка на триггер(основное окно ивента) уведомляющая об количестве появившихся монет
public class UIBattlePassNotification : UIEventNotification
{
    public SoftCurrencyType type;
    public FlyAnimationWithTextData flyAnimation;
    public string textFormat;
    /// <summary>
    /// Starting at int.MaxValue means no rise can be detected until Start reads the real balance.
    /// </summary>
    int lastCurrencyValue = int.MaxValue;

    private void Start()
    {
        lastCurrencyValue = GameController.Instance.GetCurrency(type);
        GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
    }
    protected override void OnUpdateEvent()
    {
        base.OnUpdateEvent();
        var currentValue = GameController.Instance.GetCurrency(type);
        // Polling catches changes the event did not report, and builds the same arguments the
        // event would pass.
        if (currentValue != lastCurrencyValue)
        {
            OnCurrencyChanged(type, new ValueChangedArgs<int>() { New = currentValue, Old = lastCurrencyValue });
        }
    }

    /// <summary>
    /// Отрисовка плашки с изменением значения монет
    /// </summary>
    void OnCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> value)
    {
        // Only increases are shown; decreases just update the stored value. A change from 120 to
        // 150 formats textFormat with 30.
        if (type == this.type)
        {
            if (value.New > value.Old)
            {
                var text = String.Format(textFormat, value.New - value.Old);
                flyAnimation.Send(text);
            }
            lastCurrencyValue = value.New;
        }
    }

    protected override void OnDestroy()
    {
        if (GameController.HasInstance)
            GameController.Instance.OnCurrencyChanged -= OnCurrencyChanged;
        base.OnDestroy();
    }
}
