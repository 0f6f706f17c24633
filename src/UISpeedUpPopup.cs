/*
 * Popup offering to skip a quest's waiting timer. The short OpenPopup picks quest-specific title
 * and description from the Quests table when present, else shared Common texts, then calls the
 * full overload, which stores the quest, fills the labels, starts a once-per-second refresh and
 * swaps the character prefab. Accepting calls the quest's SkipTimer and closes on success,
 * otherwise opens the bank popup.
 */
using System;
using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;

public class UISpeedUpPopup : UIPopupWindow
{
    public TMP_Text titleTextElement;
    public TMP_Text descriptionTextElement;
    public TMP_Text timerTextElement;
    public TMP_Text buttonTextElement;
    public TMP_Text skipPriceTextElement;

    public UIUpdater timerUpdater;

    public Transform characterImageRoot;

    private Quest _targetQuest;

    private string _prevCharacterImageName;

    private GameObject _goCharacterImage;

    public void OpenPopup(Action<PopupCallbackParameters> callback, Quest targetQuest)
    {
        // For a quest with Id "q1" the key is "q1.SpeedUpPopup.Title"; a missing key falls back to
        // the Common title.
        var titlekey = string.Format("{0}.SpeedUpPopup.Title", targetQuest.Id);
        var titleText = Language.Has(titlekey, "Quests") ? Language.Get(titlekey, "Quests") : Language.Get("SpeedUpPopup.Title", "Common");

        var descriptionKey = string.Format("{0}.SpeedUpPopup.Text", targetQuest.Id);
        var descriptionText = Language.Has(descriptionKey, "Quests") ? Language.Get(descriptionKey, "Quests") : Language.Get("SpeedUpPopup.Text", "Common");

        var buttonText = Language.Get("SpeedUpPopup.ButtonText", "Common");
        
        OpenPopup(callback, targetQuest, titleText, descriptionText, buttonText);
    }
    public void OpenPopup(Action<PopupCallbackParameters> callback, Quest targetQuest, string titleText, string descriptionText, string buttonText)
    {
        // The quest is stored before the updater starts because the UpdateTimer callback reads it.
        this.OpenPopup(callback, false);
        _targetQuest = targetQuest;
        titleTextElement.text = titleText;
        descriptionTextElement.text = descriptionText;
        buttonTextElement.text = buttonText;
        timerUpdater.StartUpdater(UpdateTimer, 1f);

        UpdateCharacterImage();
    }

    public void OnAcceptButtonClick()
    {
        var success = _targetQuest.SkipTimer();
        if (success)
        {
            this.CloseWindow(new PopupCallbackParameters()
            {
                CallbackType = PopupCallbackType.Accepted
            });
        }
        else
        {
            var bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
            // When the skip fails this popup stays open and the bank popup opens with an empty
            // callback.
            bankPopup.OpenPopup(new IntConstant { key = "journal" }, new IntConstant { key = "speed_up" }, "speed_up", x => { });
        }
    }

    private void UpdateTimer()
    {
        int time = _targetQuest.GetRemainingTime();
        // At zero or below the timer label keeps its last text, while the skip price is still
        // refreshed each tick.
        if(time > 0)
            timerTextElement.text =  TextUtils.SecondsToText(time);
        var skipPrice = _targetQuest.GetSkipPrice();
        skipPriceTextElement.text = skipPrice.ToString();
    }

    private void UpdateCharacterImage()
    {
        // An empty character name clears any previous image and shows none.
        if (string.IsNullOrEmpty(_targetQuest.SpeedupCharacter))
        {
            RemovePreviousCharacterImage();   
            return;
        }

        if (_targetQuest.SpeedupCharacter.Equals(_prevCharacterImageName))
            return;

        RemovePreviousCharacterImage();

        var itemsDatabase = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObjectDataBase>("commonresources", "DialoguePrefabs", "DialoguePrefabs", "asset", false);
        var goCharacterImage = itemsDatabase.GetAsset(_targetQuest.SpeedupCharacter);

        // With no prefab for the name, the old image is already removed and nothing is shown.
        if (goCharacterImage == null)
            return;

        _goCharacterImage = Instantiate(goCharacterImage);
        _goCharacterImage.transform.SetParent(characterImageRoot, false);

        SetCharacterImageDirty();
    }

    private void RemovePreviousCharacterImage()
    {
        if (_goCharacterImage != null)
        {
            Destroy(_goCharacterImage);
            _goCharacterImage = null;
        }
    }

    private void SetCharacterImageDirty()
    {
        // Toggling the root off and on re-runs its enable callbacks so children react to the new
        // instance.
        characterImageRoot.gameObject.SetActive(false);
        characterImageRoot.gameObject.SetActive(true);
    }
}
