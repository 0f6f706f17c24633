/*
 * Victory window for a match-3 level. OpenWindow rearranges the HUD, plays the win sound, passes
 * rewardsData to GameController.CompleteMatch3Level and saves, so SetData must fill the rewards
 * before the window opens. SetData picks the end buttons and builds one row per reward. It also
 * adds a coins row from the bonus counts when no coins reward exists. Continue plays a coroutine
 * that counts each reward into its HUD counter with flying icons, then shows an unlocked-booster
 * popup if there is one and quits the level. The next-level button skips the animation and opens
 * the next level's task window.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.EventSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using Match3Engine;

public class UILevelCompleteWindow : UIBaseWindow
{
    public TMP_Text LevelNum;
    public UICurrencyItem templateReward;

    public GameObject quitButton;
    public GameObject playButton;
    public GameObject continueButton;

    public Transform CurrencyContainer;

    /// <summary>
    /// SetData stores the caller's list itself, and AdditionalCoinsReward may append a coins entry
    /// to it. The rows in uiRewardsData follow the same order, so entry i pairs with row i.
    /// </summary>
    protected List<Match3Level.LevelReward> rewardsData = new List<Match3Level.LevelReward>();
    protected List<UICurrencyItem> uiRewardsData = new List<UICurrencyItem>();

    /// <summary>
    /// Limits OnCompleteLevel to one hand-over per opening; OpenWindow resets the flag just before
    /// calling it.
    /// </summary>
    private bool _applyProgress;
    /// <summary>
    /// Set when the animation starts and cleared by SetData; while it is set, the continue and next
    /// buttons do nothing.
    /// </summary>
    private bool isAnimationPlayed;

    private UIBoosterUnlockedWindow unlockBoosterWindow;

    private Match3Level.LevelReward coinsReward;

    /// <summary>
    /// The list is cleared at the start of each reward, so it holds only tweens from the reward
    /// being animated; FullCompleteLevel kills those.
    /// </summary>
    private List<Tween> _startedTweens = new List<Tween>();

    public int level;

    public const string PATH_TO_TUTORIAL_SETTINGS = "TutorialSettings";
    public TutorialStepIdSettings TutorialStepSettings
    {
        get
        {
            return ResourceManager.GetResource<TutorialStepIdSettings>(PATH_TO_TUTORIAL_SETTINGS);
        }
    }

    #region OPEN_CLOSE_NAVIGATION

    public override void OpenWindow()
    {

        base.OpenWindow();

        _applyProgress = false;
 
        if (ResourceManager.GetGameSettings().useNextButtonInMatch3)
        {
            MonoSingleton<StorageController>.Instance.WaitForReapply = false;
        }

        HUDController.HideHUD();
        HUDController.ShowInventory();
        HUDController.ShowAlice(true);
        HUDController.DisableButtons();

        AudioAssistant.ShotWithFadeMusic("YouWin", 0.5f, 3f, -3f);
        OnCompleteLevel();
    }

    private IEnumerator PlayAnimationsRoutine()
    {
        isAnimationPlayed = true;

        continueButton.transform.DOScale(0, 0.2f).SetEase(Ease.InOutQuad);
        AudioAssistant.Shot("CoinsAdd");

        for (int i = 0; i < rewardsData.Count; ++i)
        {

            Match3Level.LevelReward data = rewardsData[i];
            UICurrencyItem uiData = uiRewardsData[i];


            var type = data.type;
            var count = data.count;

            var old = MonoSingleton<GameController>.Instance.GetCurrency(type);
            // At most five icons fly per reward, 0.1 s apart, and the counters run for that many
            // tenths of a second. A count of 12 gives 5 icons over 0.5 s; a count of 3 gives 3
            // icons over 0.3 s.
            var flyCount = count <= 5 ? count : 5;

            var duration = flyCount * 0.1f;

            var currencyCoinsItem = MonoSingleton<HUDController>.Instance.currencyController.GetCurrencyItem(type);

            _startedTweens.Clear();
            // After a 0.8 s delay the HUD counter rises from old minus count to old, while the row
            // counts down from count to zero. For example, old 150 and count 12 show the HUD going
            // from 138 to 150.
            _startedTweens.Add(DOTween.To(delegate () { return old - count; }, delegate (int x) { currencyCoinsItem.SetText(x.ToString()); }, old, duration).SetDelay(0.8f).SetEase(Ease.Linear));
            _startedTweens.Add(DOTween.To(delegate () { return count; }, delegate (int x) { uiData.SetText(x.ToString()); }, 0, duration).SetEase(Ease.Linear));

            var pos = currencyCoinsItem.GetIconTransform().position;

            var settings = ResourceManager.GetCurrencySettings();
            var effect = settings.FindEffect(type);

            for (int j = 0; j < flyCount; j++)
            {
                // Each icon is a clone of the row image, resized to match the HUD icon. It flies
                // from the row to the HUD icon, taking 0.5 s on X and 0.7 s on Y, and is destroyed
                // after 1 s.
                var newCoin = InstantiateExtension.InstantiateClone(this, uiData.currencyImage).rectTransform;
                newCoin.transform.SetParent(CurrencyContainer);

                newCoin.sizeDelta = currencyCoinsItem.currencyImage.rectTransform.sizeDelta;

                newCoin.transform.position = uiData.GetIconTransform().position;

                _startedTweens.Add(newCoin.transform.DOMoveX(pos.x, .5f));
                _startedTweens.Add(newCoin.transform.DOMoveY(pos.y, .7f));
                Destroy(newCoin.gameObject, 1f);

                if (effect)
                {
                    GameObject go = Instantiate(effect);
                    go.transform.position = uiData.GetIconTransform().position;

                    _startedTweens.Add(go.transform.DOMoveX(pos.x, .5f));
                    _startedTweens.Add(go.transform.DOMoveY(pos.y, .7f));

                    Destroy(go, 1.5f);
                }

                // The row fades out once its last icon has been launched.
                if (j == flyCount - 1)
                    uiData.group.alpha = 0;
                yield return new WaitForSeconds(0.1f);
            }
        }

        yield return new WaitForSeconds(0.75f);

        // If a booster was unlocked, quitting waits for that popup's callback; otherwise it
        // happens now. FullCompleteLevel then closes this window and stops the animation and
        // tweens.
        if (!TryOpenUnlockBoosterPopup(x => {
            ButtonQuitMatch3Action();
        })) {
            ButtonQuitMatch3Action();
        }
        
        FullCompleteLevel();
    }

    public override void CloseWindow()
    {
        
        base.CloseWindow();
    }

    #endregion

    #region METHODS

    private void CheckMaxLevel()
    {

        if (ResourceManager.GetGameSettings().useNextButtonInMatch3)
        {
            // Play shows only while the next level is below the maximum. With a maximum of 20,
            // finishing level 18 gives next 19 and shows play; finishing 19 gives next 20 and
            // shows quit.
            int next_level = Match3Engine.LevelLoadController.CurrentLevel + 1;

            int max_level = MonoSingleton<GameController>.Instance.GameSettings.GetMaxMatch3Level(LevelLoadController.Match3Type, LevelLoadController.LevelKey);

            bool maxLevelReached = max_level <= next_level;

            quitButton.SetActive(maxLevelReached);
            playButton.SetActive(!maxLevelReached);
            continueButton.SetActive(false);
        }
        else
        {
            quitButton.SetActive(false);
            playButton.SetActive(false);
            continueButton.SetActive(true);

            // Restores the scale that an earlier animation shrank to zero.
            continueButton.transform.localScale = Vector3.one;
        }
    }

    private void CreateUIRewards()
    {
        for (int i = 0; i < rewardsData.Count; i++)
        {
            Match3Level.LevelReward reward = rewardsData[i];
            // Rows are cloned in reward order and labelled +count. The coins entry is kept for the
            // bonus and multiplier methods.
            UICurrencyItem item = InstantiateExtension.InstantiateClone(this, templateReward, Sibling.SetAsLastSibling);
            item.SetType(reward.type);
            item.SetText(string.Format("+{0}", reward.count));

            if (item.uiAnchor != null) {
                item.uiAnchor.ReAddAnchor(reward.type.ToString() + "_item");
            }

            if (reward.type == SoftCurrencyType.Coins) {
                this.coinsReward = reward;
            }

            uiRewardsData.Add(item);
        }

    }

    private void ClearUIRewards()
    {
        for (int i = 0; i < uiRewardsData.Count; i++)
        {
            Destroy(uiRewardsData[i].gameObject);
        }

        uiRewardsData.Clear();

    }

    private void AdditionalCoinsReward(int coinsValue)
    {
        // Bonus coins get their own row only when the level rewards have no coins entry; otherwise
        // the bonus is already counted in that entry, where the move conversion added it.
        if (this.coinsReward == null) {

            coinsReward = new Match3Level.LevelReward();
            coinsReward.type = SoftCurrencyType.Coins;
            coinsReward.count = coinsValue;

            UICurrencyItem item = InstantiateExtension.InstantiateClone(this, templateReward, Sibling.SetAsLastSibling);
            item.SetType(SoftCurrencyType.Coins);
            item.SetText(coinsValue.ToString());

            rewardsData.Add(this.coinsReward);
            uiRewardsData.Add(item);
        }
    }

    /// <summary>
    /// Changes the shared coins entry as well as its row, rounding to the nearest integer, so 40
    /// coins with a multiplier of 1.5 become 60.
    /// </summary>
    public void UpdateCoinReward(float multiplier) {
        if (this.coinsReward == null)
            return;

        var foundCoinsReward = rewardsData.Find(x => x.type == SoftCurrencyType.Coins);
        foundCoinsReward.count = Mathf.RoundToInt(foundCoinsReward.count * multiplier);

        var coinsReward = uiRewardsData.Find(x => x.type == SoftCurrencyType.Coins);
        coinsReward.SetText("+" + foundCoinsReward.count.ToString());
    }

    /// <summary>
    /// After SetData a coins entry always exists, because the bonus step adds one when the rewards
    /// lack it.
    /// </summary>
    public int GetCoinsAmount() {
        var foundCoinsReward = rewardsData.Find(x => x.type == SoftCurrencyType.Coins);
        return foundCoinsReward.count;
    }

    #endregion

    #region PUBLIC_METHODS

    public void SetData(List<Match3Level.LevelReward> rewardsData, int bonus1count, int bonus2count, bool timerLevel = false)
    {
        isAnimationPlayed = false;
        CheckMaxLevel();

        this.rewardsData = rewardsData;
        this.coinsReward = null;

        // The two bonus counts are summed into one value (3 and 4 give 7), which is used only when
        // the rewards have no coins entry.
        var coins = bonus1count + bonus2count;

        ClearUIRewards();
        CreateUIRewards();
        AdditionalCoinsReward(coins);
    }
    #endregion

    #region BUTTONS_ACTIONS

    public void ButtonContinueAction() {
        // Ignored while the window is hidden or once the animation has started, so repeated
        // presses or Escape start it only once.
        if (IsWindowVisible() && !isAnimationPlayed) {
            StartCoroutine(PlayAnimationsRoutine());

            var key = string.Format("level_{0}_finish", Match3Engine.LevelLoadController.CurrentLevel);
            MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x => {
                x.TutorialSequence(key);
            });

            // At the tutorial settings' maxLevel, the tutorial finish step is sent as well.
            if(Match3Engine.LevelLoadController.CurrentLevel == TutorialStepSettings.maxLevel){
                MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x => {
                    x.TutorialSequence("Tutorial_finish");
                });
            }
            
        }
    }

    public void ButtonNextLevelAction()
    {
        
        if (IsWindowVisible() && !isAnimationPlayed) {
            // This window closes first; the next level then loads at once, or from the
            // unlocked-booster popup's callback if that popup is shown.
            FullCompleteLevel();
            if (!TryOpenUnlockBoosterPopup(x => {
                LoadNextLevel();
            })) {
                LoadNextLevel();
            }
        }
    }

    public void LoadNextLevel() {

        HUDController.HideAlice(true);
        
        // Advances the level index and loads its balance. The complexity picks the task window: 0
        // gives TasksForLevel and 2 gives TasksForLevel2.
        Match3Engine.LevelLoadController.CurrentLevel++;
        Match3Engine.LevelLoadController.LoadLevelBalance();

        var levelComplexity = Match3Engine.LevelLoadController.currLevelBalance.complexity;
        var taskName = levelComplexity == 0 ? "TasksForLevel" : "TasksForLevel" + levelComplexity;

        var taskWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3TaskWindow>(taskName);
        taskWindow.OpenWindow(true);

    }

    public void ButtonQuitMatch3Action() {
        MonoSingleton<GameController>.Instance.QuitMatch3Level();
        FullCompleteLevel();
    }
    #endregion

    private bool TryOpenUnlockBoosterPopup(System.Action<PopupCallbackParameters> action) {
        BoosterType boosterType;
        // Asks using the current match-3 level. For any match-3 type other than Default, there is
        // no popup or achievement and false is returned.
        if (MonoSingleton<GameController>.Instance.BoostersSettings.IsNewBoosterUnlocked(MonoSingleton<GameController>.Instance.GetMatch3Level(), out boosterType)) {

            if (LevelLoadController.Match3Type != Match3Type.Default) {
                return false;
            }

            //Достижение открытия бустера.
            MonoSingleton<Achievements>.Instance.BoosterUnlocked(boosterType);

            unlockBoosterWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIBoosterUnlockedWindow>("BoosterUnlocked");
            unlockBoosterWindow.SetData(boosterType);
            unlockBoosterWindow.OpenPopup(action, false);

            return true;
        }

        return false;
    }

    private void StopAllTweens() {
        if (_startedTweens != null) {
            for (int i = 0; i < _startedTweens.Count; ++i) {
                var t = _startedTweens[i];
                if (t != null) {
                    t.Kill();
                }
            }
        }
    }

    private void FullCompleteLevel() {
        CloseWindow();

        StopAllCoroutines();
        StopAllTweens();
    }

    void OnCompleteLevel()
    {
        if (MonoSingleton<GameController>.HasInstance && !_applyProgress)
        {
            _applyProgress = true;

            MonoSingleton<GameController>.Instance.CompleteMatch3Level(rewardsData); //!!! ВЫДАЕМ ТУТ !!!
            MonoSingleton<StorageController>.Instance.SaveAll(true);
        }

    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape acts like the continue button unless the base window blocks it.
        if (!_preventEscape)
        {
            ButtonContinueAction();
        }
    }
}
