/*
 * Shows a login button only after the reminder event fires and hides it once a login succeeds.
 * Each enable hides the button and listens for the reminder; ActivateButton shows it and starts
 * listening for login results; OnDisable drops both subscriptions.
 */
using UnityEngine;

public class FbLoginButton : MonoBehaviour
{
    [SerializeField] private FacebookActions.FbLoginRewardedType _rewardedType;
    public GameObject button;
    private bool _isSubscridedToFbCb;

    private void OnEnable()
    {
        FacebookActions.OnCallFbReminder += ActivateButton;
        button.SetActive(false);
    }
    public void ClickButtonAction()
    {
        FacebookActions.LoginToFbWithInternetChecking(_rewardedType);
    }

    public void ActivateButton()
    {
        button.SetActive(true);
        _isSubscridedToFbCb = true;
        FacebookActions.OnFbLogin += FbLoginCallBack;
    }
    
    public void FbLoginCallBack(bool succes)
    {
        if (succes)
        {
            button.SetActive(false);
        }
    }

    private void OnDisable()
    {
        FacebookActions.OnCallFbReminder -= ActivateButton;
            
        if(_isSubscridedToFbCb)
            FacebookActions.OnFbLogin -= FbLoginCallBack;
    }
}
