/*
 * A special offer popup that hosts one child popup for each mini-pack of a combined offer,
 * arranged in a controlled grid. Init builds the children once and passes one-time packs that are
 * already sold out to AddEmpty. UpdatePacks removes sold-out children, recalculates the layouts
 * and staggers the children's open animations. Opening or closing the parent also plays the
 * children's animations, and an optional timer counts the offer down and closes the popup when
 * time runs out.
 */
using ControlledLayout;
using System.Linq;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;

public class UICombinedSpecialOfferPopup : UIBaseSpecialOfferPopup
{
    public GameObject _timerElement;
    public UIUpdater _timerUpdater;
    public TMPro.TMP_Text _timerTextElement;

    public UIControlledGrid packsLayout;

    public UpdateElementEvent progressEvent;

    public float openAnimationDelay = 0.2f;

    protected List<UIBaseSpecialOfferPopup> allPacks = new List<UIBaseSpecialOfferPopup>();

    public override void Init(ISpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        // The init flag makes this run once per popup instance, unlike the base check, which
        // compares offers.
        if (init) return;

        // base.Init calls the UpdateElements override, so UpdatePacks, the timer setup and
        // progressEvent all run before any child is added below.
        base.Init(specialOffer, specialOfferSO);
        if (packsLayout != null)
        {
            var pack = _specialOffer as CombinedSpecialOffer;
            var packSO = _specialOfferSO as CombinedSpecialOfferSO;

            var allChildrens = pack.miniPacks.Length;
            for(int i=0; i < allChildrens; i++)
            {
                var mp = pack.miniPacks[i];
                if (mp.IsSoldOut() && mp.OneTimePurchase)
                {
                    AddEmpty(mp);
                    continue;
                }

                // The child popup comes from the pack asset at the same index i, so the combined
                // asset's pack list must line up with miniPacks.
                var p = packSO.GetPackSO(i).GetSpecialOfferPopup(mp);
                if (!allPacks.Contains(p)) 
                    AddPack(p);

                if (!p.gameObject.activeSelf)
                    p.OpenPopup();
            }
        }

        UpdatePacks();
    }

    /// <summary>
    /// A hook for subclasses to handle a sold-out one-time mini-pack; it does nothing here.
    /// </summary>
    public virtual void AddEmpty(SpecialOfferMiniPack mp)
    {
        return;
    }
    public override void OpenWindow(ISpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        base.OpenWindow(specialOffer, specialOfferSO);

        for(int i=0; i < allPacks.Count(); i++)
        {
            allPacks[i].windowAnimation.PlayOpenAnimation();
        }
    }
    public override void CloseWindow()
    {
        base.CloseWindow();

        for(int i=0; i < allPacks.Count(); i++)
        {
            allPacks[i].windowAnimation.PlayCloseAnimation();
        }
    }

    public override void UpdateElements()
    {
        base.UpdateElements();
        UpdatePacks();
        UpdateTimerElemets();
        progressEvent.Invoke(_specialOffer as SpecialOffer);
    }

    public void UpdatePacks()
    {
        // Walks backwards because RemovePack removes entries from allPacks, which would otherwise
        // shift the indices still to be visited.
        for (int i= allPacks.Count() - 1; i >= 0; i--)
        {
            var mp = allPacks[i]._specialOffer as SpecialOfferMiniPack;
            if (mp != null && mp.OneTimePurchase && mp.IsSoldOut())
            {
                RemovePack(allPacks[i]);
            }
        }

        if (packsLayout)
        {
            packsLayout.CalculateLayout();
            for (int i = 0; i < allPacks.Count(); i++)
            {
                if (allPacks[i] is IWithLayout)
                    (allPacks[i] as IWithLayout).CalculateLayout();
            }
        }

        // Здесь считаем и задаем задержки
        for (int i = 0; i < allPacks.Count(); i++)
        {
            // Each child starts openAnimationDelay later than the one before it; with 0.2, the
            // third child (i = 2) waits 0.4.
            allPacks[i].windowAnimation.SetDelay(openAnimationDelay * i);
        }
    }

    public void AddPack(UIBaseSpecialOfferPopup pack)
    {
        AddChildPopup(pack, false);

        allPacks.Add(pack);
        // The child is registered with the grid, then reparented and reset to unit scale, because
        // SetParent keeps world scale by adjusting localScale.
        packsLayout.AddChild(pack.transform as RectTransform);
        pack.transform.SetParent(packsLayout.transform);
        pack.transform.localScale = Vector3.one;
    }
    public virtual void RemovePack(UIBaseSpecialOfferPopup pack)
    {
        allPacks.Remove(pack);
        packsLayout.RemoveChild(pack.transform as RectTransform);
        pack.CloseWindow();
    }

    private void UpdateTimerElemets()
    {
        if (_timerElement != null)
        {
            // Timed offers refresh the text once per second; other offers stop the updater and
            // hide the timer.
            if (_specialOffer.IsTimedOffer())
            {
                _timerUpdater.StartUpdater(UpdateTimerText, 1.0f);
                _timerElement.SetActive(true);
            }
            else
            {
                _timerUpdater.StopUpdater();
                _timerElement.SetActive(false);
            }
        }
    }
    public virtual void UpdateTimerText()
    {
        // The value is used as seconds, and hours are not wrapped at 24: 3725 shows 01:02:05 and
        // 90000 shows 25:00:00.
        int millisecondsLeft = _specialOffer.GetSecondsLeft();
        if (_specialOffer.Expired || millisecondsLeft < 0)
        {
            CloseWindow();
            return;
        }

        TimeSpan displayTime = new TimeSpan(0, 0, millisecondsLeft);
        int hoursLeft = (int)Math.Floor(displayTime.TotalHours);
        _timerTextElement.text = $"{hoursLeft:00}:{displayTime.Minutes:00}:{displayTime.Seconds:00}";
    }

    [Serializable] public class UpdateElementEvent : UnityEngine.Events.UnityEvent<SpecialOffer> { }
}
