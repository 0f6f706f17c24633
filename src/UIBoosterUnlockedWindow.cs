/*
 * Popup that announces a newly unlocked booster. SetData must run before OpenWindow, because it
 * stores the booster type that the open and close tutorial keys use. SetData also replaces the
 * shown booster with the prefab named after the type and sets its localized name. The continue
 * button closes the window with Accepted.
 */
using System.Linq;
using UnityEngine;
using TMPro;

public class UIBoosterUnlockedWindow : UIPopupWindow
{

    public RectTransform BoosterContainer;
    public TMP_Text boosterName;
    public GameObjectArraySO boosters;

    private RectTransform m_booster;
    private BoosterType currentBoosterType;

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Uses the type stored by SetData, so Hammer gives the key booster_Hammer_unlock_show.
        string key = string.Format("booster_{0}_unlock_show", currentBoosterType);
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x =>
        {
            x.TutorialSequence(key);
        });
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        string key = string.Format("booster_{0}_unlock_hide", currentBoosterType);
        MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x =>
        {
            x.TutorialSequence(key);
        });
    }

    public UIPopupWindow SetData(BoosterType boosterType)
    {
        currentBoosterType = boosterType;

        if (m_booster)
        {
            Destroy(m_booster.gameObject);
        }

        // If no prefab matches, the container stays empty, because the previous visual has already
        // been destroyed.
        var boosterPrefab = boosters.array.FirstOrDefault(x => x.name == boosterType.ToString());

        if (boosterPrefab)
        {
            m_booster = Instantiate(boosterPrefab).transform as RectTransform;
            m_booster.SetParent(BoosterContainer, false);
        }

        boosterName.text = Language.Get(string.Format("Gift.{0}", boosterType.ToString()), "Match3");

        return this;
    }

    #region BUTTONS_ACTIONS
    public void OnContinueButtonClick()
    {
        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
    }
    #endregion


}
