/*
 * A button that starts a match-3 mode chosen by type and key. On enable it reads the player's
 * level for that mode and shows it. It can hide itself when the configured maximum level has been
 * reached. A click asks the GameUI window to start the mode and then raises the OnClick event.
 */
using System;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAdditionalMatch3Button : MonoBehaviour
{
    public Match3Type type = Match3Type.Additional;
    public string key;
    public bool disableWhenReachMaxLevel = false;
    public Button button;
    public TMP_Text numberText;
    public event Action OnClick;

    public virtual void OnEnable()
    {
        int level = MonoSingleton<GameController>.Instance.GetMatch3Level(key, type);
        if(disableWhenReachMaxLevel)
        {
            int maxLevel = ResourceManager.GetGameSettings().GetMaxMatch3Level(type, key);

            // A max of 0 or less means there is no cap. With a max of 5, a level of 5 or more
            // hides the button, and the early return leaves the text unset and no listener added.
            if(level >= maxLevel && maxLevel > 0)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        if(numberText)
        {
          numberText.text = level.ToString();
        }

        if(button)
        {
          button.onClick.AddListener(OnClickButton);
        }
    }

    public virtual void OnDisable()
    {
        if(button)
        {
          // This removes the listener that OnEnable added, so a later enable does not attach a
          // second one.
          button.onClick.RemoveListener(OnClickButton);
        }
    }

    public virtual void OnClickButton()
    {
        UIGameWindow gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUI.OnStartMatch3ButtonClick(type, key);
        InvokeOnClick();
    }

    public virtual void InvokeOnClick()
    {
        // Subscribers to OnClick are notified through EventHelper.SafeCall after the match has
        // been requested.
        EventHelper.SafeCall(OnClick);
    }
}
