/*
 * Popup for entering a name and choosing an avatar. OpenPopup sets the prompt, limit and initial
 * text, and subscribes a login handler that reloads avatars; CloseWindow removes it. Submitting
 * always stores the avatar id. Only a non-empty name invokes the callback with Accepted and the
 * text, then closes the window. Escape, Return and keypad Enter all act as submit, so the popup
 * cannot be dismissed by escape while the field is empty.
 */
using System;
using LogSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIUserInputWindow : UIPopupWindow
{
    public TMP_Text textElement;
    public TMP_InputField inputField;
    public TMP_Text placeHolderElement;
    public Image buttonImage;
    public int characterLimit;
    public AvatarContainer avatarContainer;

    private const string CHANGE_NAME_TEXT_KEY = "SettingsWindow.ChangeName";

    protected override void CreateWindow()
    {
        base.CreateWindow();
        UpdateSubmitButtonSprite(string.Empty);
        // Each change of the field text re-checks validity and recolors the submit button.
        inputField.onValueChanged.AddListener(UpdateSubmitButtonSprite);
    }

    public void OnStartInputs()
    {
        inputField.text = string.Empty;
    }

    public override void TryCloseWindowByEscapeButton()
    {
        OnSubmitButtonClick();
    }

    public void OpenPopup(Action<PopupCallbackParameters> callback, UserInputPopupParameters parameters)
    {
        avatarContainer.AddAvatars();

        // The handler is removed in CloseWindow. Each OpenPopup must be matched by a close, or
        // logins reload avatars more than once.
        FacebookActions.OnFbLogin += FbLoginCallBack;

        UpdateSubmitButtonSprite(string.Empty);
        placeHolderElement.text = Language.Get("EnterText", "Dialogues");
        textElement.text = parameters.Text;
       
        // The text and limit are set after the base open, so the values entered here replace any
        // reset done while opening.
        OpenPopup(callback, false);

        inputField.characterLimit = parameters.CharacterLimit;
        if (!String.IsNullOrEmpty(parameters.InitialValue))
        {
            inputField.text = parameters.InitialValue;
        }
        else
        {
            inputField.text = string.Empty;
        }

        GameController.Instance.InitBadFordFilter();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        FacebookActions.OnFbLogin -= FbLoginCallBack;
    }

    void FbLoginCallBack(bool succes)
    {
        avatarContainer.AddAvatars();
    }

    public void OnSubmitButtonClick()
    {
        // Stored before the validity check, so the avatar choice is saved even when the name is
        // empty and the window stays open.
        GameController.Instance.SetUserInput("aid", avatarContainer.avatarId.ToString());

        if (IsInputValid() )
        {
            // Without a callback, the method returns before saving to the referrals manager and
            // without closing.
            if (_callback == null) return;
            // Only the avatar id argument carries data; every other argument is int.MinValue or
            // null.
            RALSARIO.Referrals.RefferalsManager.GetInstance().SaveUser(null, avatarContainer.avatarId.ToString(),
                int.MinValue, int.MinValue, int.MinValue, int.MinValue, null, int.MinValue, null, null, null, null, null);
            _callback(new PopupCallbackParameters
            {
                CallbackType = PopupCallbackType.Accepted,
                CustomData = inputField.text,
            });
            CloseWindow();
        }
       
    }

    public void OpenUserNameInputPopup()
    {
        UIUserNameInputPopup userNameInputPopup = UIMainController.Instance.GetWindow<UIUserNameInputPopup>("UserNameInput");
        var parameters = new UserInputPopupParameters
        {
            Text = Language.Get(CHANGE_NAME_TEXT_KEY),
            CharacterLimit = characterLimit,
            InitialValue = inputField.text
        };
        userNameInputPopup.OpenPopup(OnInputSubmitUserName, parameters);
    }

    void OnInputSubmitUserName(PopupCallbackParameters obj)
    {
        if (obj.CallbackType == PopupCallbackType.Accepted)
        {
            // Writing the text fires onValueChanged, which updates the submit button color.
            inputField.text = obj.CustomData.ToString();
        }
    }

    void UpdateSubmitButtonSprite(string arg0)
    {
        // The button shows grey while the field is empty and white otherwise; the argument is
        // ignored and the field is read directly.
        buttonImage.color = !IsInputValid() ? Color.grey : Color.white;
    }

    private bool IsInputValid()
    {
        return !String.IsNullOrEmpty(inputField.text);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            OnSubmitButtonClick();
    }
}
