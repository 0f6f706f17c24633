/*
 * A speech bubble attached to a character on the map, built on the base element's target tracking.
 * Show points it at the character with an offset, hands over the text through the SetData hook,
 * shows its separate spot markers and plays an optional open animation. Each LateUpdate hides the
 * spots whenever the bubble has moved away from the tracked point on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using CharacterSystem;
using TMPro;

public class UIBubble : UIMapAttachedElement
{
    public UIDialogueBubbleCharacterPoints bubbleSpots;
    public UIBaseWindowAnimation windowAnimation;

    public float distToSpots = 1;

    public float leftSideOffset = 6;

    Transform _characterTransform;

    public virtual void Show(BaseCharacter baseCharacterController, string text, UIBubbles.ShowSide side = UIBubbles.ShowSide.Right)
    {
        // Border clamping is turned on only for the main character.
        useBordersRect = baseCharacterController.CharacterAI.MainCharacter;
        _characterTransform = baseCharacterController.transform;

        var offset = baseCharacterController.dialogueOffset;
        // A left-side bubble shifts only x. With a dialogue offset of (2, 3, 0) and leftSideOffset
        // 6, it gets (-4, 3, 0).
        if(side == UIBubbles.ShowSide.Left)
            offset = new Vector3(baseCharacterController.dialogueOffset.x - leftSideOffset, 
                                 baseCharacterController.dialogueOffset.y,
                                 baseCharacterController.dialogueOffset.z);                                 

        SetTarget(baseCharacterController.transform, offset);
        SetData(text);

        bubbleSpots.Show(baseCharacterController);
        gameObject.SetActive(true);
        if(windowAnimation != null) {
            windowAnimation.PlayOpenAnimation();
        }
    }

    public void Hide()
    {
        if(windowAnimation != null) {
          windowAnimation.PlayCloseAnimation();
        }
        else
        {
          HideImmediate();
        }
    }

    void OnDisable()
    {
        // When the object is deactivated, any running open or close animation is snapped to its
        // hidden state.
        if (windowAnimation != null)
            windowAnimation.HideImmediately();
    }

    public void HideImmediate()
    {
        _characterTransform = null;
        bubbleSpots.Hide();
        gameObject.SetActive(false);
        // Parking the bubble far off screen keeps a stale position from showing when it is next
        // activated.
        transform.position = new Vector3(-1000, -1000);
    }

    public override void LateUpdate()
    {
        base.LateUpdate();

        RectTransform rect = transform as RectTransform;
        Vector3 pos = _cachedCameraController.MainCamera.WorldToScreenPoint(GetMapPosition());
        // The comparison uses squared distances, which avoids a square root. With distToSpots 1,
        // being 3 units away gives 9 > 1, so the spots are hidden.
        float distToObject = (rect.position - pos).sqrMagnitude;
        if(distToObject > distToSpots * distToSpots)
        {
          bubbleSpots.EnableSpots(false);
        }
        else
        {
          bubbleSpots.EnableSpots(true);
        }
    }

    /// <summary>
    /// This is an empty hook that subclasses override to put the text into their own widgets.
    /// </summary>
    public virtual void SetData(string text) {}
}
