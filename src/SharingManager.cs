/*
 * Sharing service that stays alive across scenes and loads both sharing settings assets when it
 * starts. Share opens the Android share sheet and waits for app focus to return. The Facebook
 * methods log in, wait for login, then share a link or post a photo. GetScreenShot renders a
 * camera to a PNG under persistentDataPath, then reloads it through GetTexture for the callback.
 * isProcessing stops a second native share from starting while one is open.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Events;
using Facebook.Unity;


public class SharingManager : MonoSingleton<SharingManager>
{
	public SharingSettings settings;
    public OpenGraphSharingSettings ogSettings;
    public bool isProcessing;
    public bool isFocus;
    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);

        // Both settings assets are loaded by asset name.
        settings = MonoSingleton<AssetBundlesLoader>.Instance.GetSharingSettings(null, "SharingSettings");
        ogSettings = MonoSingleton<AssetBundlesLoader>.Instance.GetOGSharingSettings(null, "OpenGraphSharingSettings");
    }


    void OnApplicationFocus(bool focus)
    {
        // SharingCoroutine polls this value to learn when the player has come back from the share
        // sheet.
        isFocus = focus;
    }

    public void Share(string title = "", string subject = "", string body = "", string path = "", UnityAction onFocusBack = null)
    {
        StartCoroutine(SharingCoroutine(title, subject, body, path, onFocusBack));
    }

    IEnumerator SharingCoroutine(string title, string subject, string body, string path, UnityAction onFocusBack)
    {
        yield return new WaitForEndOfFrame();
        // If a share is already open, the coroutine skips the native part but still runs
        // onFocusBack straight away.
        if (!isProcessing)
        {
            isProcessing = true;

            if (!Application.isEditor)
            {
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

                // File extras and the image type are set only when the file exists under
                // persistentDataPath. With no path, the intent carries plain text.
                if (!string.IsNullOrEmpty(path))
                {
                    AndroidJavaObject uriObject = new AndroidJavaObject("java.io.File", GetFullPath(path));
                    bool fileCheck = uriObject.Call<bool>("exists");
                    if (fileCheck)
                    {
                        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                        AndroidJavaObject fileUri = uriClass.CallStatic<AndroidJavaObject>("fromFile", uriObject);
                        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), fileUri);
                        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body + "\nhttps://fb.me/YOUR_APP_LINK_ID");
                        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                        intentObject.Call<AndroidJavaObject>("setType", "image/png");
                    }
                }
                else
                {
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
                    intentObject.Call<AndroidJavaObject>("setType", "text/plain");
                }

                // The chooser lets the player pick the target app, with title as its heading.
                AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, title);

                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("startActivity", chooser);

                // Focus is still held right after the sheet is started and is lost only later, so
                // the wait below is for the focus that comes back from the sheet.
                isFocus = false;
			}

            // In the editor no sheet opens and isFocus is not reset, so this wait ends as soon as
            // the app has focus.
            yield return new WaitUntil(() => isFocus == true);
            isProcessing = false;
        }
        EventHelper.SafeCall(onFocusBack);
    }

    public void ShareToFaceBook(string link, FacebookDelegate<IShareResult> callback = null)
    {
        StartCoroutine(ShareToFacebookCoroutine(link, callback));
    }

    IEnumerator ShareToFacebookCoroutine(string link, FacebookDelegate<IShareResult> callback = null)
    {
        FacebookActions.LoginToFbWithInternetCheckingWithoutWindow();
        // The share starts only after the SDK reports a login. The link must be absolute, because
        // new Uri throws otherwise.
        yield return new WaitUntil(() => FB.IsLoggedIn);

        Uri uriSource = new Uri(link);
        FacebookDelegate<IShareResult> resultCallback = callback;
        FB.ShareLink(uriSource, string.Empty, string.Empty, null, resultCallback);
    }

    public void PostToFaceBook(string contentTitle, string contentDescription, string path, Texture2D texture, FacebookDelegate<IGraphResult> callback = null)
    {
        StartCoroutine(PostToFacebookCoroutine(contentTitle, contentDescription, path, texture, callback));
    }

    IEnumerator PostToFacebookCoroutine(string contentTitle, string contentDescription, string path, Texture2D texture, FacebookDelegate<IGraphResult> callback)
    {
        // Waiting for the end of the frame before encoding ensures the texture is read after
        // rendering.
        yield return new WaitForEndOfFrame();
        byte[] imageData = texture.EncodeToPNG();
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", imageData, path, "image/png");
        wwwForm.AddField("message", contentDescription + "\nhttps://fb.me/YOUR_APP_LINK_ID");

        // Asks for publish permission; the post below waits until the SDK reports a login.
        Facebook.Unity.FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" });

        yield return new WaitUntil(() => FB.IsLoggedIn);

        // Posts the form to the player's photos, and callback receives the graph result.
        FB.API("me/photos", HttpMethod.POST, callback, wwwForm);
    }

    public string GetFullPath(string path)
    {
        return Path.Combine(Application.persistentDataPath, path);
    }

    public IEnumerator GetScreenShot(string path, Camera camera, bool enableCamera = false, UnityAction<Texture2D> texture = null)
    {
        yield return new WaitForEndOfFrame();

        string fullpath = GetFullPath(path);
        // An old file at the same path is removed before the new capture is written.
        if (File.Exists(fullpath)) File.Delete(fullpath);

        // The target is screen-sized with a 24-bit depth buffer, so the capture matches the screen
        // resolution.
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        camera.targetTexture = rt;
        camera.Render();

        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // ReadPixels copies from the active render texture, which is why rt is made active just
        // before.
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        // Active and target are cleared before Destroy so neither keeps pointing at the freed
        // texture.
        RenderTexture.active = null;
        camera.targetTexture = null;
        Destroy(rt);

        byte[] bytes = screenShot.EncodeToPNG();
        File.WriteAllBytes(fullpath, bytes);
        // The camera ends up enabled only if enableCamera is true, so by default the capture turns
        // it off.
        camera.enabled = enableCamera;

        // The PNG is reloaded from disk so the callback gets a texture decoded from the saved
        // file.
        yield return StartCoroutine(GetTexture(fullpath, texture));
    }

    public IEnumerator GetTexture(string path, UnityAction<Texture2D> texture)
    {
        // The path is turned into a file URL so a local file can be loaded.
        WWW www = new WWW("file://"+path);
        yield return www;
        EventHelper.SafeCall<Texture2D>(texture, www.texture);
    }
}
