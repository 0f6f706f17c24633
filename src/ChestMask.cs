/*
 * Highlights a chest on screen. SetClickCallback plays the show tween, shows the text, places the
 * beams at mainTarget plus an offset, and swaps the button's click event for a new one holding
 * only the given callback. ResetClickCallback plays the hide tween, puts back the click event
 * cached in Awake, and hides the text and beams. Awake must run before either call, because it
 * caches that event and collects the tweens. When shouldCameraFreeze is set, enabling and
 * disabling this object freezes and unfreezes the camera.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChestMask : MonoBehaviour
{
    [Header("Sorting")]
    [SerializeField] private Canvas canvas = null;
    public bool shouldCameraFreeze = false;

    [Header("Text")]
    [SerializeField] private TMP_Text text = null;

    [Header("Button")]
    [SerializeField] private Button button = null;
    /// <summary>
    /// The button's own click event, saved in Awake so ResetClickCallback can restore it after
    /// SetClickCallback has replaced it.
    /// </summary>
    private Button.ButtonClickedEvent cachedCallback = null;

    [Header("Beams")]
    public Transform mainTarget = null;
    [SerializeField] private Transform beams = null;
    [SerializeField] private Vector3 beamOffset = Vector3.zero;

    [SerializeField] private string showChestTweenId = "show_chest";
    [SerializeField] private string hideChestTweenId = "hide_chest";

    private List<DOTweenAnimation> tweeners;
    
    /// <summary>
    /// Reads false and ignores writes when no canvas is assigned.
    /// </summary>
    public bool OverrideSorting { get => canvas && canvas.overrideSorting; set { if (canvas) canvas.overrideSorting = value; } }
    public bool IsTextEnabled { get => text && text.gameObject.activeSelf; set { if (text) text.gameObject.SetActive(value); } }

    private void Awake()
    {
        // Precondition: button must be assigned, as this line reads it without a check.
        cachedCallback = button.onClick;
        // Only DOTweenAnimation components on this same GameObject are collected, not those on
        // children.
        tweeners = new List<DOTweenAnimation>(GetComponents<DOTweenAnimation>());
    }

    private void OnEnable()
    {
        if (shouldCameraFreeze)
            CameraController.Instance.IsFreezed = true;
    }
    
    private void OnDisable()
    {
        if (shouldCameraFreeze)
            CameraController.Instance.IsFreezed = false;
    }


    public void SetClickCallback(UnityEngine.Events.UnityAction callback)
    {
        var tween = tweeners.Find(x => x.id == showChestTweenId);
        if (tween)
        {
            // Restarting and then playing by id makes the show animation run from its beginning,
            // even if it has already played.
            tween.DORestartById(showChestTweenId);
            tween.DOPlayById(showChestTweenId);
        }

        if (text) text.gameObject.SetActive(true);
        if (button)
        {
            // A fresh event is assigned instead of adding to the cached one, so the original
            // listeners stay intact for ResetClickCallback and only callback fires until then.
            button.onClick = new Button.ButtonClickedEvent();
            button.onClick.AddListener(callback);
        }
        if (beams && mainTarget)
        {
            // World-space placement, e.g. a target at (1,2,0) with offset (0,0.5,0) puts the beams
            // at (1,2.5,0).
            beams.transform.position = mainTarget.position + beamOffset;
            beams.gameObject.SetActive(true);
        }
    }

    public void ResetClickCallback()
    {
        var tween = tweeners.Find(x => x.id == hideChestTweenId);
        if(tween)
        {
            tween.DORestartById(hideChestTweenId);
            tween.DOPlayById(hideChestTweenId);
        }

        if (button) button.onClick = cachedCallback;
        if (text) text.gameObject.SetActive(false);
        if (beams) beams.gameObject.SetActive(false);
    }
}
