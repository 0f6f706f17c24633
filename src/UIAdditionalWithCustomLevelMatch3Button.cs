/*
 * A variant of the match-3 button whose level and override level are supplied from outside through
 * SetButton, instead of being read from the game state. A click passes both values along when it
 * starts the mode.
 */
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAdditionalWithCustomLevelMatch3Button : UIAdditionalMatch3Button
{
    protected int level;
    protected int overrideLevel;

    /// <summary>
    /// Base.OnEnable is not called, so no level is looked up and no max-level hiding takes place.
    /// The label shows whatever level SetButton stored, which means SetButton must be called before
    /// the object is enabled. Calling it while the object is already active does not refresh the
    /// text.
    /// </summary>
    public override void OnEnable()
    {
        if(numberText)
        {
          numberText.text = level.ToString();
        }

        if(button)
        {
          button.onClick.AddListener(OnClickButton);
        }
    }

    public void SetButton(int level, int overrideLevel)
    {
        this.level = level;
        this.overrideLevel = overrideLevel;
    }

    /// <summary>
    /// This overload also replaces the mode type and key inherited from the base button, which
    /// OnClickButton then sends.
    /// </summary>
    public void SetButton(int level, int overrideLevel, Match3Type type, string key)
    {
        this.level = level;
        this.overrideLevel = overrideLevel;
        this.type = type;
        this.key = key;
    }

    public override void OnClickButton()
    {
        UIGameWindow gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUI.OnStartMatch3ButtonClick(type, key, level, overrideLevel);
        InvokeOnClick();
    }
}
