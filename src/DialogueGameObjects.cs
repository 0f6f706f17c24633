/*
 * Character presenters for dialogues share one abstract interface: run an action, swap the
 * character image, and report whether an action is still animating. The multi-sprite variant
 * forwards every action to two children and routes each image change to one of them by sprite
 * type. The tween variant moves and scales its RectTransform with DOTween between configured
 * positions. It keeps the last move tween so IsActionPlaying can report progress, and it
 * instantiates character prefabs from an asset database under a fixed root.
 */
using DG.Tweening;
using UnityEngine;

public abstract class BaseDialogueGameObject : MonoBehaviour
{
    public string placement;

    public abstract void DoAction(DialogueObjectActionType actionType, string actionValue);

    public abstract void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, string spriteName);

    public abstract bool IsActionPlaying();
}

public class MultiSpriteDialogueGameObject : BaseDialogueGameObject
{
    /// <summary>
    /// Receives default-sprite images and is the fallback for unrecognized sprite types.
    /// </summary>
    public BaseDialogueGameObject defaultDialougeGameObject;
    public BaseDialogueGameObject backDialogueGameObject;

    /// <summary>
    /// Both children receive every action, so they animate in step.
    /// </summary>
    public override void DoAction(DialogueObjectActionType actionType, string actionValue)
    {
        defaultDialougeGameObject.DoAction(actionType, actionValue);
        backDialogueGameObject.DoAction(actionType, actionValue);
    }

    public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, string spriteName)
    {
        var dialogueGameObjectToUpdate = GetDialogueGameObjectByType(spriteType);
        dialogueGameObjectToUpdate.ChangeCharacterImage(spriteType, spriteName);
    }

    public override bool IsActionPlaying()
    {
        // True while either child is still animating.
        return defaultDialougeGameObject.IsActionPlaying() || backDialogueGameObject.IsActionPlaying();
    }

    /// <summary>
    /// Unknown sprite types fall back to the default child.
    /// </summary>
    BaseDialogueGameObject GetDialogueGameObjectByType(DialogueGameObjectSpriteType type)
    {
        switch (type)
        {
            case DialogueGameObjectSpriteType.DefaultSprite:
                return defaultDialougeGameObject;
            case DialogueGameObjectSpriteType.BackSprite:
                return backDialogueGameObject;
        }
        return defaultDialougeGameObject;
    }
}

public class TweenDialogueGameObject : BaseDialogueGameObject
{
    public RectTransform imagePrefabRoot;
    /// <summary>
    /// Targets for anchoredPosition, not world position.
    /// </summary>
    public Vector2 hiddenPosition;
    public Vector2 defaultPosition;
    public Vector2 activeDialoguePosition;
    public Vector2 passiveDialoguePosition;
    public float showHideDuration;
    public float activePassiveDuration;
    public float activeScale = 1f;
    /// <summary>
    /// Defaults to 0, so without an inspector value MakePassive and HideImmediately shrink the
    /// object to nothing.
    /// </summary>
    public float passiveScale;
    public Ease ease = Ease.Linear;

    RectTransform _rectTransform;
    /// <summary>
    /// Holds only the move tween; the scale tween is not tracked, so IsActionPlaying ignores it.
    /// </summary>
    Tween _lastTween;
    GameObject _goCharacterImage;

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
    /// Destroy removes the image and, like every action, kills running tweens. GetTweenAction
    /// returns null for it, so _lastTween becomes null.
    /// </summary>
    public override void DoAction(DialogueObjectActionType actionType, string actionValue)
    {
        if (actionType == DialogueObjectActionType.Destroy && _goCharacterImage != null)
        {
            Destroy(_goCharacterImage);
        }

        if (_lastTween != null && _lastTween.IsActive()) _lastTween.Kill();
        // Also kills the untracked DOScale tween, whose target is this same RectTransform, so a
        // new action starts from the current state.
        transform.DOKill();
        _lastTween = GetTweenAction(actionType);
    }

    /// <summary>
    /// The old image is destroyed first, so an empty name or a missing prefab leaves no image at
    /// all.
    /// </summary>
    public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, string spriteName)
    {
        if (_goCharacterImage != null)
        {
            Destroy(_goCharacterImage);
        }

        var resourceAsset = MonoSingleton<AssetBundlesLoader>.Instance
            .GetResourceAsset<GameObjectDataBase>("commonresources", "DialoguePrefabs", "DialoguePrefabs", "asset");

        //if character is null
        if (string.IsNullOrEmpty(spriteName))
        {
            return;
        }

        var newPrefab = resourceAsset.GetAsset(spriteName);

        if (newPrefab == null)
        {
            return;
        }

        _goCharacterImage = Instantiate(newPrefab);

        if (_goCharacterImage != null)
        {
            _goCharacterImage.transform.SetParent(imagePrefabRoot, false);

            // Turning the root off and on runs OnDisable and OnEnable on it and its children.
            SetCharacterImageDirty();
        }
    }

    public override bool IsActionPlaying()
    {
        return _lastTween != null && _lastTween.IsPlaying();
    }

    Tweener GetTweenAction(DialogueObjectActionType actionType)
    {
        // Requires the object to be a RectTransform; otherwise the cast yields null and every case
        // below throws.
        _rectTransform = transform as RectTransform;
     
        switch (actionType)
        {
            case DialogueObjectActionType.Show:
                // Scale is reset to 1 and the object snaps to the hidden position before sliding
                // in.
                _rectTransform.localScale = Vector3.one;
                _rectTransform.anchoredPosition = hiddenPosition;
                return MoveToPosition(defaultPosition, showHideDuration);
            case DialogueObjectActionType.Hide:
                return MoveToPosition(hiddenPosition, showHideDuration);
            case DialogueObjectActionType.MakeActive:
                Scale(activeScale, activePassiveDuration);
                return MoveToPosition(activeDialoguePosition, activePassiveDuration);
            case DialogueObjectActionType.MakePassive:
                Scale(passiveScale, activePassiveDuration);
                return MoveToPosition(passiveDialoguePosition, activePassiveDuration);
            // Position jumps with duration 0, but scale still tweens over activePassiveDuration.
            case DialogueObjectActionType.ShowImmediately:
                Scale(activeScale, activePassiveDuration);
                return MoveToPosition(defaultPosition, 0);
            case DialogueObjectActionType.HideImmediately:
                Scale(passiveScale, activePassiveDuration);
                return MoveToPosition(hiddenPosition, 0);
        }
        // Destroy and any unlisted action get no tween.
        return null;
    }

    Tweener MoveToPosition(Vector2 targetPosition, float tweenDuration)
    {
        // Tweens anchoredPosition through a getter and setter pair, using the configured ease.
        return DOTween.To(() => {
            return _rectTransform.anchoredPosition;
        }, x => {
            _rectTransform.anchoredPosition = x;
        }, targetPosition, tweenDuration).SetEase(ease);
    }

    void Scale(float scaleValue, float tweenDuration)
    {
        _rectTransform.DOScale(new Vector3(scaleValue, scaleValue, 1), tweenDuration).SetEase(ease);
    }

    void SetCharacterImageDirty()
    {
        imagePrefabRoot.gameObject.SetActive(false);
        imagePrefabRoot.gameObject.SetActive(true);
    }
}
