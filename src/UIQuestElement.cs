/*
 * Shows a quest group's available quest as a pooled journal row and forwards its button clicks to
 * the owning journal. SetQuestGroup feeds UpdateCurrentQuest, which rebuilds the icon, title,
 * price buttons and stage bar through SetQuest only when the available quest changes, then
 * refreshes buttons and texts. UpdateButtons and the currency flight both reuse the price captured
 * in SetQuest, so SetQuest must run before either. Spawn and destroy animations work with the
 * journal window's input lock, and DestroyItem returns the row to its container's pool when its
 * tweens end.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestElement : MonoBehaviour, IPoolableObject
{
    public UIQuestsContainer questsContainer;

    public UIQuestJournal ParentWindow { get; set; }

    public Image questImage;
    public TMP_Text questTitle;

    public Button ButtonComplete;
    public GameObject goCompleteButton;
    public TMP_Text questButtonTextElement;

    public GameObject goFinishButton;

    public GameObject goFinishUsingCoinsButton;
    public TMP_Text finishUsingCoinsButtonTextElement;

    public GameObject goTimer;
    public TMP_Text timerTextElement;
    public UIUpdater timerUpdater;
    public GameObject goStages;
    public Slider stagesSlider;
    public TMP_Text stagesTextElement;

    public Transform checkMark;
    public Transform buttonPanel;
    public Transform checkMarkTarget;
    public Transform KeyIcon;
    public Transform FlyingKey;
    public Transform[] KeyWaypoints;
    public Transform[] CheckMarkWaypoints;

    QuestGroup _questGroup;

    private UIQuestJournalWindow _journal;

    /// <summary>
    /// Stores the group and shows its available quest at once; the group must be set before any
    /// update or hide check, because those read it directly.
    /// </summary>
    public void SetQuestGroup(QuestGroup questGroup)
    {
        _questGroup = questGroup;
        UpdateCurrentQuest();
    }

    public QuestGroup GetQuestGroup()
    {
        return _questGroup;
    }

    public Quest Quest { get; protected set; }

    /// <summary>
    /// On the first call Quest is unset, so a non-null available quest differs and goes through
    /// SetQuest; later calls rebuild only when the group moves to another quest, but buttons and
    /// texts are refreshed every time.
    /// </summary>
    public void UpdateCurrentQuest()
    {
        Quest avalaibleQuest = _questGroup.GetAvalailableQuest();
        if (Quest != avalaibleQuest)
        {
            SetQuest(avalaibleQuest);
        }
        UpdateElement();
    }
    public void OnButtonCompleteClick()
    {
        ParentWindow.OnButtonComplete(this);
    }

    public void OnSpeedUpButtonClick()
    {
        ParentWindow.OnSpeedUpButton(this);
    }

    public void OnButtonFinishClick()
    {
        ParentWindow.OnButtonFinish(this);
    }
    public void OnButtonForceFinishClick()
    {
        ParentWindow.OnButtonForceFinish(this);
    }

    public void OnButtonShowRewardClick()
    {
        ParentWindow.OnButtonShowReward(this);
    }
    
    public GameObject goFinishZeroQuest;

    public void UpdateElement()
    {
        UpdateButtons();
        UpdateTexts();
    }

    public void UpdateTexts()
    {
        if (Quest != null)
        {
            questTitle.text = Language.Get(string.Format("{0}.Title", Quest.Id), "Quests");
        }
    }

    /// <summary>
    /// True only for a quest with no total duration that is the group's last pending stage.
    /// Example: with 3 guests and 2 completed, 2 &lt; 2 is false, so it returns true and hides;
    /// with 1 completed, 1 &lt; 2 returns false and the row stays.
    /// </summary>
    public bool ShouldHideQuestElement()
    {
        if (Quest.DurationTotal > 0)
            return false;

        var guestCount = _questGroup.GetGuestsCount();
        var completedGuestCount = _questGroup.GetCompletedGuestsCount();
        if (completedGuestCount < guestCount - 1)
            return false;

        return true;
    }

    /// <summary>
    /// Also renames the GameObject to the quest id, and hides the icon when the sprite database has
    /// no sprite for it.
    /// </summary>
    private void SetQuest(Quest quest)
    {
        Quest = quest;
        name = quest.Id;
        var sdb = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<SpriteDataBase>("commonresources", "UI/QuestIcons", "QuestIcons");
        var s = sdb.GetAsset(quest.GetQuestIconName());
        questImage.sprite = s;
        questImage.enabled = s != null;
        UpdateTexts();

        _priceStars = quest.PriceStars;

        _currencys = quest.PriceCurrency;
        // Price buttons left from a previous quest are hidden first; then one button per price
        // entry is shown, reused by currency key or cloned from the template and cached, so the
        // cache only grows.
        foreach (var pair in _uiCurrencys)
        {
            pair.Value.gameObject.SetActive(false);
        }

        foreach (var pair in _currencys)
        {
            UICurrencyItem button;
            if (_uiCurrencys.ContainsKey(pair.Key))
            {
                button = _uiCurrencys[pair.Key];
            }
            else
            {
                button = this.InstantiateClone(templateSimpleButton);
                _uiCurrencys.Add(pair.Key, button);
            }

            button.gameObject.SetActive(true);
            button.SetType((SoftCurrencyType)pair.Key);
            button.SetText(pair.Value.ToString());
        }

        var rewardPack = _questGroup.GetRewardPack();
        rewardButton.gameObject.SetActive(rewardPack);
        UpdateStages();
    }

    void UpdateButtons()
    {
        buttonPanel.transform.localScale = Vector3.one;

        // Only the Available and Building states change visibility; any other state keeps what the
        // previous update showed.
        switch (Quest.Status)
        {
            case Quest.State.Available:
                foreach (var pair in _currencys)
                {
                    _uiCurrencys[pair.Key].SetType((SoftCurrencyType)pair.Key);
                    _uiCurrencys[pair.Key].SetText(pair.Value.ToString());
                }

                // A quest with an empty price shows the zero-cost finish object instead of price
                // buttons.
                if (_currencys.Count == 0)
                {
                    goFinishZeroQuest.SetActive(true);
                }
                else
                {
                    goFinishZeroQuest.SetActive(false);
                }

                finishCoinsButton.gameObject.SetActive(false);
                goTimer.SetActive(false);
                break;
            case Quest.State.Building:
                foreach (var pair in _uiCurrencys)
                    pair.Value.gameObject.SetActive(false);

                // While the timer runs, the coin skip button and the countdown replace the finish
                // object, and UpdateTimer is started at one-second intervals; once it has stopped,
                // only the finish object is shown.
                bool isInProgress = IsQuestInProgress();
                goFinishZeroQuest.SetActive(!isInProgress);
                finishCoinsButton.gameObject.SetActive(isInProgress);

                goTimer.SetActive(isInProgress);
                if (isInProgress)
                    timerUpdater.StartUpdater(UpdateTimer, 1f);
                break;
        }
    }

    void UpdateStages()
    {
        // Single-quest groups hide the stage bar; otherwise, with 2 of 5 guests completed, the
        // slider runs from 0 to 5, sits at 2 and reads "2 / 5".
        bool hide = _questGroup.IsSingleQuestGroup();
        goStages.SetActive(!hide);
        if (!hide)
        {
            int completedGuestsCount = _questGroup.GetCompletedGuestsCount();
            int guestsCount = _questGroup.GetGuestsCount();
            stagesSlider.maxValue = guestsCount;
            stagesSlider.value = completedGuestsCount;
            stagesTextElement.text = $"{completedGuestsCount} / {guestsCount}";
        }
    }

    bool IsQuestWithTimer()
    {
        return Quest.Duration > 0;
    }

    bool IsQuestInProgress()
    {
        return Quest.TimerActive;
    }

    int GetQuestFullTime()
    {
        return Quest.Duration;
    }

    int GetSecondsLeft()
    {
        return Quest.GetRemainingTime();
    }

    int GetSkipPrice()
    {
        return Quest.GetSkipPrice();
    }

    void UpdateTimer()
    {
        // Once the timer stops, the whole row is refreshed, which in the Building state switches
        // to the finish object.
        if (!IsQuestInProgress())
        {
            UpdateElement();
            return;
        }

        int seconds = GetSecondsLeft();
        timerTextElement.text = TextUtils.SecondsToText(seconds);
        int skipPrice = GetSkipPrice();
        finishUsingCoinsButtonTextElement.text = skipPrice.ToString();
    }

    /// <summary>
    /// Starts from zero scale so the spawn tween grows the row in; on completion the journal
    /// window's input is unlocked.
    /// </summary>
    public void PlaySpawnAnimation()
    {
        transform.localScale = Vector3.zero;
        spawnAnimation.tween.Restart(true);
        spawnAnimation.tween.OnComplete(() =>
        {
            ParentWindow.parentWindow.UnlockInput();
        }).Play();
    }

    [Tooltip("spawn")]
    public DOTweenAnimation spawnAnimation;
    [Tooltip("buttonPanel close")]
    public DOTweenAnimation buttonDoAnimation;
    [Tooltip("close")]
    public DOTweenAnimation itemDoAnimation;
    [Tooltip("checkMark open")]
    public DOTweenAnimation checkMarkDoAnimationOpen;
    [Tooltip("checkMark close")]
    public DOTweenAnimation checkMarkDoAnimationClose;

    /// <summary>
    /// Plays the currency flight, then the button panel close tween, and invokes onCompleted when
    /// the whole sequence ends; the task sound starts at once.
    /// </summary>
    public void PlayStartQuestAnimation(Action onCompleted)
    {
        var gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        var mySeq = DOTween.Sequence();
        PlayFlyingCurrency(ref mySeq);
        mySeq.Append(buttonDoAnimation.tween);
        mySeq.OnComplete(() => { onCompleted.Invoke(); }).Play();
        MonoSingleton<AudioManager>.Instance.PlayDefaultUISound("ui_task");
    }

    public void PlayFlyingCurrency(Action onComplete)
    {
        var gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        var mySeq = DOTween.Sequence();
        PlayFlyingCurrency(ref mySeq);
        mySeq.OnComplete(() => { onComplete.Invoke(); });
        mySeq.Play();
    }

    /// <summary>
    /// For each price currency, a clone of the HUD currency icon flies for 0.5 s along a
    /// Catmull-Rom curve from the HUD icon, through the first key waypoint, to this row's price
    /// icon, resizing to that icon's size as it goes. Append puts the currencies one after another,
    /// and each clone is destroyed when its path ends.
    /// </summary>
    public void PlayFlyingCurrency(ref Sequence sequence)
    {
        var gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        foreach (var keyAndPairPrice in _currencys)
        {
            var key = (SoftCurrencyType)keyAndPairPrice.Key;

            // Each price key needs a HUD currency item and a price button created earlier by
            // SetQuest.
            var startTransform = gameUI.currencyController.GetCurrencyItem(key).GetIcon();

            var cloneIcon = this.InstantiateClone(startTransform);
            cloneIcon.transform.SetParent(ParentWindow.parentWindow.transform);

            var finishTransform = _uiCurrencys[keyAndPairPrice.Key];

            _cashedPath[0] = startTransform.transform.position;
            _cashedPath[1] = KeyWaypoints[0].position;
            _cashedPath[2] = finishTransform.GetIconTransform().position;
            var pathTween = cloneIcon.transform.DOPath(_cashedPath, 0.5f, PathType.CatmullRom, PathMode.Full3D, 10)
                .OnComplete(() =>
                {
                    UnityEngine.Object.DestroyImmediate(cloneIcon.gameObject);
                });

            var sizeTween = cloneIcon.rectTransform.DOSizeDelta(finishTransform.GetIcon().rectTransform.sizeDelta, 0.5f);
        
            sequence.Append(pathTween);
            sequence.Join(sizeTween);
        }
    }

    Vector3[] _cashedPath = new Vector3[3];

    /// <summary>
    /// Blocks input, then plays the panel close, check-mark open, check-mark close and item close
    /// tweens in order; afterwards it pushes the row back to the pool, restores scales, hides the
    /// row and unlocks input.
    /// </summary>
    public void DestroyItem()
    {
        ParentWindow.parentWindow.BlockInput();

        transform.localScale = Vector3.one;
        buttonPanel.localScale = Vector3.one;

        DOTween.Sequence()
            .Append(buttonDoAnimation.tween)
            .Append(checkMarkDoAnimationOpen.tween)
            .Append(checkMarkDoAnimationClose.tween)
            .Append(itemDoAnimation.tween)
            .OnComplete(() =>
            {
                questsContainer.elementsPool.Push(this);
                transform.localScale = Vector3.one;
                buttonPanel.localScale = Vector3.one;
                gameObject.SetActive(false);
                ParentWindow.parentWindow.UnlockInput();
            }).Play();
    }
    
    public void Reset()
    {
    }

    public void InitPool()
    {
        
    }

    private int _priceStars;

    /// <summary>
    /// Price of the shown quest, keyed by soft currency type as an int.
    /// </summary>
    private Dictionary<int, int> _currencys;

    public Button rewardButton;

    public RectTransform rewardTooltipPosition;

    public UICurrencyItem finishCoinsButton;
    public UICurrencyItem templateSimpleButton;
    Dictionary<int, UICurrencyItem> _uiCurrencys = new Dictionary<int, UICurrencyItem>();
}
