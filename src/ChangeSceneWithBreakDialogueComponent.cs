/*
 * Switches the main scene after the player confirms a popup, and reports the result through two
 * UnityEvents. If the target is already the main scene, onAccept fires at once; if the service
 * popup cannot be obtained, onDeny fires. Otherwise the popup callback either fires onDeny or
 * subscribes to SceneLoader.OnSceneChanged and starts the change, and onAccept fires only when the
 * loader reports arriving at sceneName.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChangeSceneWithBreakDialogueComponent : MonoBehaviour
{
    public string sceneName;

    public UnityEvent onAccept;
    public UnityEvent onDeny;

    public virtual void SwitchScene()
    {
        if (MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName.Equals(sceneName))
        {
            onAccept.Invoke();
            return;
        }

        UIServicePopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIServicePopup>(UIConstants.POPUP_SERVICE);
        if (popup == null)
        {
            onDeny.Invoke();
            return;
        }

        popup.OpenPopup(DialogCallback, TitleText, ButtonAcceptedText, DeniedText, null);
    }

    void DialogCallback(PopupCallbackParameters callbackParameters)
    {
        if (callbackParameters.CallbackType == PopupCallbackType.Accepted)
        {
            // Subscribing before the change starts means a notification raised during
            // ChangeMainScene is still received.
            MonoSingleton<SceneLoader>.Instance.OnSceneChanged += OnSceneChanged;
            MonoSingleton<SceneLoader>.Instance.ChangeMainScene(sceneName);
        }
        else
        {
            onDeny.Invoke();
        }
    }

    private void OnSceneChanged(string from, string to)
    {
        if (to.Equals(sceneName))
        {
            // The handler unsubscribes only on reaching sceneName, so changes to other scenes
            // leave it attached.
            MonoSingleton<SceneLoader>.Instance.OnSceneChanged -= OnSceneChanged;
            onAccept.Invoke();
        }
    }

    /// <summary>
    /// These texts are virtual so a subclass can replace the popup title and button labels.
    /// </summary>
    public virtual string TitleText
    {
        get
        {
            return Language.Get("ChangeScene.Title", "Common");
        }
    }

    public virtual string ButtonAcceptedText
    {
        get
        {
            return Language.Get("LostConnectionPopup.OK", "Common");
        }
    }

    public virtual string DeniedText
    {
        get
        {
            return Language.Get("Cancel", "Common");
        }
    }
}
