/*
 * Runs the cutscene dialogue window. It shows a character's localized name on the left or right,
 * types out localized dialogue one character at a time, and manages on-screen character objects
 * loaded by name from an asset-bundle database and cached. Accept clicks are handled in a fixed
 * order: ignored while the cloud rect animation plays, then used to finish the typing if it is
 * still running, otherwise used to run the stored callback once. Hiding the panel completes the
 * running sequence, hides the cloud and every cached character object, and forgets the last
 * speaker, so the next line replays the cloud open animation. Closing the window also destroys the
 * character objects and empties the cache.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using CharacterSystem;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UICharacterDialogueWindow : UIBaseWindow
{
    public bool IsDialoguePanelShown { get; private set; }
    public Image characterImage;
    public Image secondCharacterImage;
    public Image backImage;
    public TMP_Text characterNameTextElement;
    public TMP_Text characterNameRightTextElement;
    public TMP_Text dialogueTextElement;
    public GameObject goCharacterNameLeft;
    public GameObject goCharacterNameRight;
    public GameObject goAcceptButton;
    public Transform dialogueObjectsRoot;
    public RectTransform dialogueObjectsRectTransform;
    public UIElementBaseAnimation dialogueAnimation;
    public UITweenRectAnimation dialogueCloadRectAnimation;
    public UITweenWindowAnimation dialogueCloudAnimation;
    private UIDialogueBubble _dialogueBubble;
    /// <summary>
    /// Seconds per revealed character; with the default, a 100-character line types in 100 × 0.03 =
    /// 3 seconds.
    /// </summary>
    public float durationPerCharacter = 0.03f;

    /// <summary>
    /// Run by the next accept click that is not used up by the animation checks, then cleared so it
    /// fires once.
    /// </summary>
    private Action _acceptButtonClick;

    private Tweener dialogueTextTweeneer;

    public float textAnimationDelay = 0f;

    private Sequence dialogueSequence;

    public CharacterDialogueDatabase.AssetBundleCharacterDialogueDatabase database;

    /// <summary>
    /// Speaker of the previous line; a line by the same speaker skips the cloud open animation. Set
    /// back to null when the panel hides.
    /// </summary>
    private string lastCharacterName;

    /// <summary>
    /// Character objects keyed by the name used to load their prefab. An entry can compare equal to
    /// null after its object receives a Destroy action, which is why the hide and clear loops check
    /// for null.
    /// </summary>
    private Dictionary<string, BaseDialogueGameObject> _dialogueObjects = new Dictionary<string, BaseDialogueGameObject>();

    public UIDialogueBubble DialogueBubble
    {
        get
        {
            // Resolved from the GameUI window on first access and cached afterwards.
            if (_dialogueBubble == null)
            {
                _dialogueBubble = MonoSingleton<UIMainController>
                    .Instance
                    .GetWindow<UIGameWindow>("GameUI")
                    .dialogueBubble;
            }

            return _dialogueBubble;
        }
    }

    #region Opening

    protected override void CreateWindow()
    {
        base.CreateWindow();

        // The window starts with the panel hidden, without animation.
        HideDialoguePanel(true);
    }

    #endregion


    #region Closing

    public override void CloseWindow()
    {
        base.CloseWindow();

        //Hide dialog if it's shown
        HideDialoguePanel(true);
        // Destroys every cached character object and empties the cache, so the next cutscene
        // instantiates fresh objects from the database.
        ClearDialogueObjects();
    }

    #endregion

    public override void OpenWindow()
    {
        // The game HUD is hidden before the base open runs.
        MonoSingleton<UIMainController>
            .Instance
            .GetWindow<UIGameWindow>("GameUI")
            .HideHUD();

        base.OpenWindow();
    }

    #region Public methods
    public void OpenCutScene()
    {
        OpenWindowInQueue();
    }

    public void PauseCutScene(bool isPause)
    {
        // Pausing only toggles the backdrop image; typing and tweens keep running.
        backImage.enabled = !isPause;
    }
    
    public void ShowDialoguePanel()
    {
        dialogueAnimation.ShowElement(UIAnimationMode.Force);
        IsDialoguePanelShown = true;
    }

    public void HideCutScene()
    {
        HideDialoguePanel(true);
        CloseWindow();
    }
        
    public void HideDialoguePanel(bool immediately = false)
    {
        // immediately skips only the panel's hide animation; the cloud below is hidden at once
        // either way.
        dialogueAnimation.HideElement(immediately ? UIAnimationMode.Immediate : UIAnimationMode.Default);
        // Completing jumps a pending sequence to its end instead of leaving it half played.
        if (dialogueSequence != null) dialogueSequence.Complete();

        dialogueCloudAnimation.PlayCloseAnimation();
        dialogueCloudAnimation.HideImmediately();

        dialogueObjectsRectTransform.gameObject.SetActive(false);
        HideAllDialogueObjects();

        IsDialoguePanelShown = false;
        // With no remembered speaker, the next ShowDialogText plays the cloud open animation
        // again.
        lastCharacterName = null;
    }

    public void ShowDialogText(string characterName,
        string textKey,
        DialogueNamePosition namePosition = DialogueNamePosition.Left,
        string sheetTitle = "Dialogues")
    {
        // The previous sequence is completed and a new empty one is created. It only gets a delay
        // and is played when the speaker changes.
        if (dialogueSequence != null) dialogueSequence.Complete();
        dialogueSequence = DOTween.Sequence();

        // If the speaker exists as an in-game character, a "..." bubble is shown for it on the
        // right.
        BaseCharacter baseCharacter = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName, true);
        if (baseCharacter != null)
        {
            DialogueBubble.Show(baseCharacter, "...", UIBubbles.ShowSide.Right);
        }

        SetNameText(characterName, namePosition);

        string t = Language.Get(textKey, sheetTitle);
        // User-input substitution runs before the length is measured, so the typing time follows
        // the final string.
        t = TextUtils.ReplaceDialogueTextByUserInput(t);

        dialogueTextElement.text = string.Empty;

        float textDuration = t.Length * durationPerCharacter;
        // The cast assumes the text element is a TextMeshProUGUI.
        TextMeshProUGUI text = (TextMeshProUGUI)dialogueTextElement;
        text.text = t;
        // The full text is set with zero characters visible; the tween below raises
        // maxVisibleCharacters to reveal it.
        text.maxVisibleCharacters = 0;
        dialogueObjectsRectTransform.gameObject.SetActive(true);

        // The first line after hiding, or a change of speaker, places the cloud on the name's side
        // and plays its open animation.
        if (lastCharacterName == null || !lastCharacterName.Equals(characterName))
        {
            dialogueCloadRectAnimation.Init(namePosition);
            lastCharacterName = characterName;
            dialogueCloadRectAnimation.ShowElement(UIAnimationMode.Default);
            dialogueSequence.SetDelay(textAnimationDelay);
            dialogueCloudAnimation.PlayOpenAnimation();
            dialogueSequence.Play();
        }

        // Typing starts after textAnimationDelay; OnAcceptedButtonClick can complete it early.
        dialogueTextTweeneer = text.DOMaxVisibleCharacters(t.Length, textDuration);
        dialogueTextTweeneer.SetDelay(textAnimationDelay);
        dialogueTextTweeneer.Play();
    }

    public void SetAnchorMinX(float value)
    {
        // The anchor setters change only x and keep the current y.
        dialogueObjectsRectTransform.anchorMin = new Vector2(value, dialogueObjectsRectTransform.anchorMin.y);
    }

    public void SetAnchorMaxX(float value)
    {
        dialogueObjectsRectTransform.anchorMax = new Vector2(value, dialogueObjectsRectTransform.anchorMax.y);
    }

    public float GetAnchorMinX()
    {
        return dialogueObjectsRectTransform.anchorMin.x;
    }

    public float GetAnchorMaxX()
    {
        return dialogueObjectsRectTransform.anchorMax.x;
    }

    public void ShowAcceptButton(Action acceptButtonClick)
    {
        // No button is toggled here; the callback is only stored for the next accept click.
        this._acceptButtonClick = acceptButtonClick;
    }


    public void HideAcceptButton()
    {
        this._acceptButtonClick = null;
    }

    /// <summary>
    /// Returns true when the click was used, either to finish the typing or to run the callback.
    /// For example, a click during typing completes the text and keeps the callback for the
    /// following click.
    /// </summary>
    public bool OnAcceptedButtonClick()
    {
        //Add animation check
        if (dialogueCloadRectAnimation.IsAnimationPlaying())
            return false;

        //Skip animation
        if (dialogueTextTweeneer != null && dialogueTextTweeneer.IsPlaying())
        {
            dialogueTextTweeneer.Complete();
            return true;
        }

        if (_acceptButtonClick != null)
        {
            _acceptButtonClick();
            // Cleared after it runs so a repeated click does not fire it twice.
            HideAcceptButton();
            return true;
        }

        return false;
    }

    public void OnSkipButtonClick()
    {
        MonoSingleton<ActionManager>.Instance.SkipDialogActions();
    }

    public void PlayDialogueAnimation(string dialogueObjectName, DialogueObjectActionType type, string actionValue = "")
    {
        // Creates and caches the object on first use.
        var dialogueGO = GetDialogueGO(dialogueObjectName);
        dialogueGO.DoAction(type, actionValue);
    }

    public void ChangeDialogueSprite(string dialogueObjectName, DialogueGameObjectSpriteType spriteType, string spriteName)
    {
        // Before the image changes, every other cached object with the same placement is sent
        // Hide, so only the changed object is left unhidden at that placement.
        var activeDialogueObject = GetDialogueGO(dialogueObjectName);
        foreach (var item in _dialogueObjects.Values)
        {
            if (item != activeDialogueObject && activeDialogueObject.placement == item.placement)
            {
                item.DoAction(DialogueObjectActionType.Hide, string.Empty);
            }
        }

        activeDialogueObject.ChangeCharacterImage(spriteType, spriteName);
    }

    public bool IsAnimationPlaying(string dialogueObjectName)
    {
        // Unknown names report false instead of creating an object.
        if (_dialogueObjects.TryGetValue(dialogueObjectName, out var gameObject))
        {
            return gameObject.IsActionPlaying();
        }
        return false;
    }
    #endregion

    #region Helper methods
    private void SetNameText(string character, DialogueNamePosition namePosition = DialogueNamePosition.Left)
    {
        switch (namePosition)
        {
            case DialogueNamePosition.Left:
                characterNameTextElement.text = GetLocalizedCharacterName(character);
                goCharacterNameLeft.SetActive(true);
                goCharacterNameRight.SetActive(false);
                break;
                
            case DialogueNamePosition.Right:
                characterNameRightTextElement.text = GetLocalizedCharacterName(character);
                goCharacterNameLeft.SetActive(false);
                goCharacterNameRight.SetActive(true);
                break;
        }
    }

    private string GetLocalizedCharacterName(string character)
    {
        // A character named Hero looks up the key CharacterName.Hero in the Dialogues sheet.
        return Language.Get($"CharacterName.{character}", "Dialogues");
    }

    private BaseDialogueGameObject GetDialogueGO(string dialogueObjectName)
    {
        // A missing name is loaded and cached, so later calls reuse the same instance.
        if (!_dialogueObjects.ContainsKey(dialogueObjectName))
        {
            CreateDialogueGO(dialogueObjectName);
        }
        return _dialogueObjects[dialogueObjectName];
    }

    private void CreateDialogueGO(string dialogueObjectName)
    {
        var prefab = database.GetSource().GetAsset(dialogueObjectName);
        // The prefab is instantiated and parented with worldPositionStays false, so it keeps its
        // prefab-local layout under the root.
        var dialogueGO = Object.Instantiate(prefab).GetComponent<BaseDialogueGameObject>();
        dialogueGO.transform.SetParent(dialogueObjectsRoot, false);
        _dialogueObjects.Add(dialogueObjectName, dialogueGO);

        SetRootDirty();
    }

    /// <summary>
    /// Turning the root off and on re-runs disable and enable on it and its children after a new
    /// child is added.
    /// </summary>
    private void SetRootDirty()
    {
        dialogueObjectsRoot.gameObject.SetActive(false);
        dialogueObjectsRoot.gameObject.SetActive(true);
    }

    private void HideAllDialogueObjects()
    {
        foreach (var item in _dialogueObjects.Values)
        {
            if (item != null)
            {
                item.DoAction(DialogueObjectActionType.Hide, string.Empty);
            }
        }
    }

    private void ClearDialogueObjects()
    {
        foreach (var item in _dialogueObjects.Values)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        _dialogueObjects.Clear();
    }
    #endregion

    /// <summary>
    /// Used by button
    /// </summary>
    public void AcceptButtonClick()
    {
        OnAcceptedButtonClick();
    }

    /// <summary>
    /// Escape behaves like an accept click rather than closing the window.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
        AcceptButtonClick();
    }
}
