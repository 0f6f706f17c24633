/*
 * A base share window that holds the title, subject, body, file path and optional texture set by
 * SetData. Its buttons pass them to SharingManager. Open and close are exposed as empty virtual
 * hooks for subclasses, and both share callbacks end by calling OnCloseWindow.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShareWindow : UIBaseWindow
{
    public Image mainImage;

    [HideInInspector]
    public string title;
    [HideInInspector]
    public string subject;
    [HideInInspector]
    public string body;
    [HideInInspector]
    public string path;
    [HideInInspector]
    public Texture2D texture;

    public override void OpenWindow()
    {
        base.OpenWindow();
        // The hook runs after the base window is opened.
        OnOpenWindow();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        base.TryCloseWindowByEscapeButton();
        OnCloseWindow();
    }

    /// <summary>
    /// Must be called before either share button is used, since both read these fields.
    /// </summary>
    public virtual void SetData(
        string title, string subject, string body, string path, Texture2D texture = null)
    {
        this.title = title;
        this.subject = subject;
        this.body = body;
        this.path = path;
        this.texture = texture;
    }

    protected virtual void OnOpenWindow()
    {
    }

    protected virtual void OnCloseWindow()
    {
    }

    public virtual void OnShareButtonAction()
    {
        MonoSingleton<SharingManager>.Instance.Share(
            title, subject, body, path, OnShareCallback);
    }

    public virtual void OnPostToFacebookButtonAction()
    {
        // Unlike Share, this also sends the texture, which stays null unless SetData or a subclass
        // sets it.
        MonoSingleton<SharingManager>.Instance.PostToFaceBook(title, body, path, texture, OnPostToFacebookCallback);
    }

    protected virtual void OnShareCallback()
    {
        OnCloseWindow();
    }

    protected virtual void OnPostToFacebookCallback(IGraphResult result)
    {
        OnCloseWindow();
    }
}
