/*
 * Shows the rating level and a progress bar, and reacts to rating currency changes raised by
 * GameController. A gain first plays a fly animation and moves the bar when it finishes, while a
 * drop, such as the deduction on level-up, refreshes at once and may play the level-up animation.
 * RatingController supplies the level, balance and goals; when it does not level up on its own,
 * this item asks it to after each fly animation and on taps. The object is visible only once the
 * match-3 level reaches neededLevel.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Assets.Scripts.Core;
using TMPro;

namespace Rating
{

public class UIRatingCurrencyItem : UICurrencyItem
{
    public TextMeshProUGUI lvlText;
    public UIProgress progressBar;
    public string hintPopupName;
    [Tooltip("{0} CurrentValue \n{1} PointsNeeded \n{2} PointsNeeded-CurrentValue")]
    public KeySheetPair hintTextKey;
    public FlyAnimationWithTextData flyAnimation;

    RatingController controller;
    UIHintPopup hintPopup;

    /// <summary>
    /// Last value pushed to the bar. The fly text is actualValue minus this, so a gain from 40 to
    /// 65 shows 25.
    /// </summary>
    int lastShownValue;
    int actualValue;

    [Serializable]
    public class OnValueChange : UnityEvent<int> {}
    public float levelTextDelay = 0f;
    public float hintDuration = 2f;
    public int neededLevel = 0;
    public OnValueChange onLevelUpAnimation;
    public OnValueChange onValueChangeAnimation;
    
    /// <summary>
    /// Looked up by name on first access and cached after that.
    /// </summary>
    public UIHintPopup HintPopup
    {
        get
        {
            if (hintPopup == null)
                hintPopup = UIMainController.Instance.GetWindow<UIHintPopup>(hintPopupName);
            return hintPopup;
        }
    }

    /// <summary>
    /// Subscribes to currency changes, match-3 completion and soft reset; OnDestroy removes the
    /// same handlers.
    /// </summary>
    void Start()
    {
        controller = GameController.Instance.RatingController;
        GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
        GameController.Instance.OnMatch3Completed += EnableRating;

        GameController.Instance.OnSoftReset += EnableRating;
        GameController.Instance.OnSoftReset += UpdateValues;
        EnableRating();
        UpdateValues();
    }

    void OnCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> value)
    {
        if (type == this.type)
        {
            // Gains animate first, and the bar moves from lastShownValue rather than value.Old, so
            // it starts from what is currently on screen.
            if (value.New > value.Old)
            {
                actualValue = value.New;
                flyAnimation.Send(null, () =>
                    {
                        UpdateValues(lastShownValue, value.New);
                        // When the controller levels up on its own inside its currency handler,
                        // this item does not ask again.
                        if (!controller.autoReceiving)
                        {
                            CheckForLevelUp();
                        }
                    }, GetFlyAnimationText);
            }
            else
            {
                // A decrease updates at once, and UpdateValues treats it as a level-up.
                UpdateValues(value.Old, value.New);
            }
        }
    }

    string GetFlyAnimationText()
    {
        return (actualValue - lastShownValue).ToString();
    }

    void UpdateValues()
    {
        UpdateValues(controller.CurrentValue, controller.CurrentValue);
    }

    /// <summary>
    /// Treats newValue below oldValue as a level-up. The level-up animation fires only if the label
    /// still shows another level, and the label updates after levelTextDelay, or not at all when
    /// the delay is negative. Otherwise the label is set at once and a changed value fires
    /// onValueChangeAnimation. The bar gets the next goal, the new value, a start of oldValue (0
    /// after a level-up) and whether the value changed.
    /// </summary>
    void UpdateValues(int oldValue, int newValue)
    {
        bool levelUp = newValue < oldValue;
        lastShownValue = newValue;
        var level = controller.CurrentLevel;
        var levelGoal = controller.GetLevelGoal(level + 1);
        if (levelUp && lvlText.text != level.ToString())
        {
            EventHelper.SafeCall(onLevelUpAnimation, level);
            if (levelTextDelay >= 0)
                InvokeHelper.Invoke(SetLevelText, levelTextDelay);
        }
        else
        {
            SetLevelText();
        }
        if (!levelUp)
        {
            if (oldValue != newValue)
                EventHelper.SafeCall(onValueChangeAnimation, newValue);
        }
        progressBar.SetData(levelGoal.pointsNeeded,newValue, !levelUp ? oldValue : 0, oldValue != newValue);
    }

    public void SetLevelText()
    {
        lvlText.text = controller.CurrentLevel.ToString();
    }

    /// <summary>
    /// Tries a level-up first and skips the hint if that started rewarding. Otherwise it formats
    /// the hint with the balance, the next goal and the points still missing, for example 30, 100
    /// and 70, and logs an icon click.
    /// </summary>
    public void OnButtonClick()
    {
        CheckForLevelUp();
        if (controller.Rewarding)
            return;
        var levelGoal = controller.GetLevelGoal(controller.CurrentLevel + 1);
        string hint = Language.Get(hintTextKey.key, hintTextKey.sheet);
        string text = string.Format(hint, controller.CurrentValue, levelGoal.pointsNeeded,
                                    levelGoal.pointsNeeded - controller.CurrentValue);
        AnalyticsController.Instance.Call<IRatingHandler>(x => x.RatingIcon(new DTORatingIcon { click = DTORatingIcon.ICON_CLICK }));
        HintPopup.OpenPopup(null, text, hintDuration);
    }

    public void CheckForLevelUp()
    {
        controller.CheckForLevelUp();
    }

    void OnDestroy()
    {
        if (GameController.HasInstance)
        {
            GameController.Instance.OnCurrencyChanged -= OnCurrencyChanged;
            GameController.Instance.OnMatch3Completed -= EnableRating;
            GameController.Instance.OnSoftReset -= EnableRating;
            GameController.Instance.OnSoftReset -= UpdateValues;
        }
    }

    /// <summary>
    /// Parameterless overload, used as the handler for match-3 completion and soft reset.
    /// </summary>
    void EnableRating()
    {
        EnableRating(false);
    }
    /// <summary>
    /// Shows the object when the match-3 level is at least neededLevel and hides it otherwise.
    /// </summary>
    void EnableRating(bool win = false)
    {
        if (GameController.Instance.GetMatch3Level() >= neededLevel)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}

}
