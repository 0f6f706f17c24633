/*
 * Animates a dialogue character on screen. Each requested action stops whatever was running and
 * starts a new tween that slides the RectTransform's anchored position between preset points, and
 * some actions also scale it. The move tween is kept so IsActionPlaying can report whether the
 * move is still running. The scale tween is not stored and is stopped only through DOKill on the
 * transform. The four context-menu methods let the actions be fired from the Unity inspector, and
 * sprite changes go to the Spine animator graphic as a trigger name.
 */
using DG.Tweening;
using UnityEngine;

public class SpineDialogueGameObject : BaseDialogueGameObject
{
    public RectTransform imagePrefabRoot;
    public Vector2 hiddenPosition;
    public Vector2 defaultPosition;
    public Vector2 activeDialoguePosition;
    public Vector2 passiveDialoguePosition;
    public float showHideDuration;
    public float activePassiveDuration;
    private RectTransform _rectTransform;
    private Tween _lastTween;
    [SerializeField]
    private Spine.Unity.SkeletonAnimatorGraphic _controller;
    public float activeScale = 1f;
    public float passScale = 1f;
    public Ease ease = Ease.Linear;

    [ContextMenu("DoShow")]
    public void DoShow()
    {
        DoAction(DialogueObjectActionType.Show, string.Empty);
    }

    [ContextMenu("DoHide")]
    public void DoHide()
    {
        DoAction(DialogueObjectActionType.Hide, string.Empty);
    }

    [ContextMenu("DoActive")]
    public void DoActive()
    {
        DoAction(DialogueObjectActionType.MakeActive, string.Empty);
    }

    [ContextMenu("DoPassive")]
    public void DoPassive()
    {
        DoAction(DialogueObjectActionType.MakePassive, string.Empty);
    }

    /// <summary>
    /// Destroy removes the GameObject and drops the stored tween. Every other action stops the
    /// previous move and scale first, so an earlier tween does not keep driving the same values. It
    /// then stores the new move tween, which is null for action types the switch does not handle.
    /// </summary>
    public override void DoAction(DialogueObjectActionType actionType, string actionValue)
    {
        if (actionType == DialogueObjectActionType.Destroy)
        {
            Destroy(gameObject);
            this._lastTween = null;
        }
        else
        {
            // The position tween built with DOTween.To has no target, so it can only be killed
            // through the stored reference. DOKill on the transform stops the scale tween that
            // DOScale attached to it.
            if (this._lastTween != null && this._lastTween.IsActive()) this._lastTween.Kill();
            transform.DOKill();
            this._lastTween = GetTweenAction(actionType);
        }
    }

    /// <summary>
    /// spriteType is not used; spriteName is passed on as an animator trigger.
    /// </summary>
    public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, string spriteName)
    {
        _controller.SetTrigger(spriteName);
    }

    public override bool IsActionPlaying()
    {
        // False once the last move tween has completed or been killed, or when there is none.
        return this._lastTween != null && this._lastTween.IsPlaying();
    }

    private Tweener GetTweenAction(DialogueObjectActionType actionType)
    {
        // Needed before the switch because Scale and MoveToPosition both read _rectTransform.
        this._rectTransform = (transform as RectTransform);
        switch (actionType)
        {
            // Show resets scale to one and snaps to hiddenPosition, so the slide to
            // defaultPosition always starts from the same point.
            case DialogueObjectActionType.Show:
                this._rectTransform.localScale = Vector3.one;
                this._rectTransform.anchoredPosition = this.hiddenPosition;
                return this.MoveToPosition(this.defaultPosition, this.showHideDuration);
            case DialogueObjectActionType.Hide:
                return this.MoveToPosition(this.hiddenPosition, this.showHideDuration);
            case DialogueObjectActionType.MakeActive:
                this.Scale(this.activeScale, this.activePassiveDuration);
                return this.MoveToPosition(this.activeDialoguePosition, this.activePassiveDuration);
            case DialogueObjectActionType.MakePassive:
                this.Scale(this.passScale, this.activePassiveDuration);
                return this.MoveToPosition(this.passiveDialoguePosition, this.activePassiveDuration);
            // The Immediately variants use a zero-duration move that finishes on its first update,
            // while the scale still animates over activePassiveDuration.
            case DialogueObjectActionType.ShowImmediately:
                this.Scale(this.activeScale, this.activePassiveDuration);
                return this.MoveToPosition(this.defaultPosition, 0f);
            case DialogueObjectActionType.HideImmediately:
                this.Scale(this.passScale, this.activePassiveDuration);
                return this.MoveToPosition(this.hiddenPosition, 0f);
            default:
                return null;
        }
    }

    /// <summary>
    /// The getter reads the live anchored position, so a move started while an earlier one was
    /// killed mid-way continues from where it stopped.
    /// </summary>
    private Tweener MoveToPosition(Vector2 targetPosition, float tweenDuration)
    {
        return DOTween.To(() =>
        {
            return this._rectTransform.anchoredPosition;
        }, delegate (Vector2 x)
        {
            this._rectTransform.anchoredPosition = x;
        }, targetPosition, tweenDuration).SetEase(this.ease);
    }

    /// <summary>
    /// Scales x and y together while z stays 1. The tween is not returned, so IsActionPlaying does
    /// not see it.
    /// </summary>
    private void Scale(float scaleValue, float tweenDuration)
    {
        this._rectTransform.DOScale(new Vector3(scaleValue, scaleValue, 1f), tweenDuration).SetEase(this.ease);
    }

    private void SetCharacterImageDirty()
    {
        this.imagePrefabRoot.gameObject.SetActive(false);
        this.imagePrefabRoot.gameObject.SetActive(true);
    }
}
