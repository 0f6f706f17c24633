/*
 * Refreshes one booster slot from the game state: its count, whether it is selected, whether it is
 * locked and whether an unlimited timed version is active. It switches the slot's child widgets to
 * match and applies a black-and-white material while the booster is locked. An active unlimited
 * booster registers a timer callback that rewrites the remaining time and calls UpdateElement
 * again once the time has run out. Unlock tweens a copy of the black-and-white material.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterElement : MonoBehaviour
{ 
    public BoosterType boosterType;
    public TMP_Text countTextElement;
    public TMP_Text timerTextElement;
    public UIUpdater timerUpdater;
    public Image[] forLock;

    public GameObject goCounterBack, timerUnlimBooster, goPlus, goCounter, goMark, goMarkUnlimBooster;
    public Material blackAndWhite;
    [Space]
    public float UnlockAnimationDuration = 1;
    const string MATERIAL_PROPERTY = "_Sat";

    public void UpdateElement()
    {
        var isUnlimitedBooster = MonoSingleton<GameController>.Instance.IsActiveUnlimitedBooster(boosterType);
        var autoSelectBoosters = ResourceManager.GetGameSettings().autoSelectUnlimBoosters;
        // An active unlimited booster is selected automatically when the game settings ask for it.
        // This happens before the selection state is read below, so the widgets already reflect
        // it.
        if(isUnlimitedBooster)
        {
            if(autoSelectBoosters)
            {
                MonoSingleton<GameController>.Instance.SelectBooster(boosterType);
            }
        }

        var boostersCount = MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType);
        var isBoosterSelected = MonoSingleton<GameController>.Instance.IsBoosterSelected(boosterType);
        var isBoosterLocked = MonoSingleton<GameController>.Instance.IsBoosterLocked(boosterType);

        // A locked booster hides every widget here. When unlocked with a count of 3 and not
        // selected, it shows the counter back and the counter. With a count of 0 it shows the
        // plus. When selected, it shows both marks.
        goCounterBack.SetActive(!isUnlimitedBooster && !isBoosterLocked);
        timerUnlimBooster.SetActive(isUnlimitedBooster && !isBoosterLocked);
        goPlus.SetActive(!isBoosterLocked && boostersCount == 0);
        goCounter.SetActive(!isBoosterLocked && boostersCount > 0 && !isBoosterSelected);
        goMark.SetActive(isBoosterLocked ? false : isBoosterSelected);
        goMarkUnlimBooster.SetActive(isBoosterLocked ? false : isBoosterSelected);

        if(isUnlimitedBooster)
        {
            timerUpdater.StartUpdater(UpdateTimerText, 0f);
        }
        
        if(!isBoosterLocked && boostersCount > 0 && !isBoosterSelected)
        {
            countTextElement.text = boostersCount.ToString();
        }

        for (int i = 0; i < forLock.Length; i++)
        {
            forLock[i].material = isBoosterLocked ? blackAndWhite : Image.defaultGraphicMaterial;
        }
    }

    private void UpdateTimerText()
    {
        int endRemain = MonoSingleton<GameController>.Instance.GetUnlimBoosterSecondsLeft(boosterType);
        // A negative value means the unlimited period is over, and the else branch refreshes the
        // whole element instead.
        if(endRemain >= 0)
        {
            TimeSpan remainTime = new TimeSpan(0, 0, endRemain);
            int hours = (int)Math.Floor(remainTime.TotalHours);
            // 125 seconds shows as "02:05". 3725 seconds has one whole hour and shows as
            // "1:02:05".
            timerTextElement.text = hours <= 0 ? 
                                  string.Format("{0:00}:{1:00}", remainTime.Minutes, remainTime.Seconds) :
                                  string.Format("{0:0}:{1:00}:{2:00}", hours, remainTime.Minutes, remainTime.Seconds);
        }
        else 
        {
          UpdateElement();
        }
    }

    [ContextMenu("Unlock")]
    public void Unlock()
    {
        // Each unlock animates a fresh copy, so tweening the "_Sat" float to 1 leaves the shared
        // blackAndWhite asset untouched.
        Material mat = new Material(blackAndWhite);
        for (int i = 0; i < forLock.Length; i++)
        {
            forLock[i].material = mat;
        }

        mat.DOFloat(1, MATERIAL_PROPERTY, UnlockAnimationDuration).Play();
    }
}
