/*
 * A share window that captures a screenshot of the scene together with the UI and then offers to
 * share it. Submit hides the buttons and runs ScreenShotCoroutine. The coroutine shows the logo
 * and has the main camera render the UI canvas so it appears in the capture. It then waits for
 * SharingManager to return the texture, restores the overlay canvas, and shows the image in
 * mainImage. Closing hides the animated blocks, closes all windows and shows the GameUI HUD again.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using DG.Tweening;

public class UIZooShareWindow : UIShareWindow
{
    public UITweenMoveAnimation buttonsBlockTrans;
    public UITweenMoveAnimation logoBlockTrans;
    public UITweenMoveAnimation windowBlockTrans;

    public TMP_Text titleText;

    public UnityAction onCaptureScreenShot;

    public GameObject sharingButton;
    public GameObject sharingToFacebookButton;

    /// <summary>
    /// Sorting order given to the UI canvas during capture, so it draws above other camera-rendered
    /// canvases.
    /// </summary>
    public int maxCameraSortOrder = 100;

    public override void OpenWindow()
    {
        base.OpenWindow();
        OnOpenWindow();
        GameSettings gameSettings = MonoSingleton<GameController>.Instance.GameSettings;
        // Each share button is shown only when its flag in the sharing settings is set.
        sharingButton.SetActive(gameSettings.sharingSettings.enableShare);
        sharingToFacebookButton.SetActive(gameSettings.sharingSettings.enableFBShare);
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Skips the base escape handling and goes straight to the close sequence.
        OnCloseWindow();
    }

    protected override void OnOpenWindow()
    {
        buttonsBlockTrans.gameObject.SetActive(true);
        buttonsBlockTrans.ShowElement(UIAnimationMode.Immediate);
    }

    public override void OnShareButtonAction()
    {
        // The share itself runs first, then a share event with fixed type, source and trigger
        // values is sent to every ISocialHandler.
        base.OnShareButtonAction();
        var data = new DTOShare()
        {
            type = "app",
            screenSource = "game_ui",
            triggeredBy = "user",
        };
        MonoSingleton<AnalyticsController>.Instance.Call<ISocialHandler>(x => {
                x.Share(data);
        });
    }

    protected override void OnCloseWindow()
    {
        logoBlockTrans.HideElement();
        buttonsBlockTrans.HideElement(UIAnimationMode.Immediate);
        windowBlockTrans.HideElement();

        MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow();

        // Assumes a "GameUI" window exists; GetWindow's result is not null-checked here.
        MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ShowHUD();
    }

    public virtual void OnSubmitButtonAction()
    {
        buttonsBlockTrans.HideElement(UIAnimationMode.Immediate);
        StartCoroutine(ScreenShotCoroutine());
    }

    public virtual void OnDeclineButtonAction()
    {
        OnCloseWindow();
    }

    protected virtual IEnumerator ScreenShotCoroutine()
    {
        logoBlockTrans.ShowElement(UIAnimationMode.Immediate);
        buttonsBlockTrans.HideElement(UIAnimationMode.Immediate);
        // The buttons are deactivated as well as hidden so they cannot appear in the screenshot.
        buttonsBlockTrans.gameObject.SetActive(false);

        Canvas canvas = MonoSingleton<UIMainController>.Instance.GetComponent<Canvas>();
        // A ScreenSpaceOverlay canvas is not drawn by a camera, so the canvas is switched to
        // camera space for the capture and switched back once it finishes.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = CameraController.Instance.MainCamera;
        canvas.sortingOrder = maxCameraSortOrder;

        // Lets listeners adjust the scene just before the capture starts.
        EventHelper.SafeCall(onCaptureScreenShot);

        // The capture is written to path, and the resulting texture is stored through the callback
        // before the canvas is restored.
        yield return StartCoroutine(MonoSingleton<SharingManager>.Instance.GetScreenShot(path,
            CameraController.Instance.MainCamera,
            true,
            result => { texture = result; }));

        canvas.renderMode = RenderMode.ScreenSpaceOverlay;

        // The sprite covers the whole texture, with its pivot at the center and 100 pixels per
        // unit.
        mainImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.one * 0.5f, 100);

        logoBlockTrans.HideElement(UIAnimationMode.Immediate);
        windowBlockTrans.ShowElement();
    }
}
