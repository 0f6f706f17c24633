/*
 * UI handler that starts Facebook login. It shows the BackForFb background window, subscribes that
 * window to the login event so it can close itself, and removes the subscription when the button
 * is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;


public class FacebookLoginButton : MonoBehaviour
{
    void Awake()
    {
    }

    void Start()
    {
    }
	/// <summary>
	/// Facebooks the login with read.
	/// </summary>
	public void FacebookLogin()
	{
		var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
		if(window != null)
		{
			window.gameObject.SetActive(true);
			FacebookActions.OnFbLogin += window.CloseFbNativeLoginWindowCallBack;
		}
		MonoSingleton<SceneLoader>.Instance.StartFacebook();
	}

	void OnDestroy()
	{
		// The window is looked up again here because no reference is kept from FacebookLogin.
		var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
		if(window != null)
		{
			FacebookActions.OnFbLogin -= window.CloseFbNativeLoginWindowCallBack;
		}
	}
}
