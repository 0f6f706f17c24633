/*
 * A speech bubble that, beyond the base bubble, enables the right or left side object to match the
 * requested side. It writes the text and switches the layout to a fixed preferred width only for
 * long texts.
 */
using CharacterSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogueBubble : UIBubble
{
    public TMP_Text dialogueTextElement;
    public LayoutElement layElem;
    public GameObject rightGameObject;
    public GameObject leftGameObject;
    public int textSizeForPreferredWidth = 22;
    public int preferredWidth = 450;

    public override void Show(BaseCharacter baseCharacterController, string text, UIBubbles.ShowSide side = UIBubbles.ShowSide.Right)
    {
        base.Show(baseCharacterController, text, side);
        // Any side other than Right or Left leaves both side objects as they were.
        switch (side)
        {
            case UIBubbles.ShowSide.Right:
                rightGameObject.SetActive(true);
                leftGameObject.SetActive(false);
                break;
            case UIBubbles.ShowSide.Left:
                rightGameObject.SetActive(false);
                leftGameObject.SetActive(true);
                break;
        }
    }

    public override void SetData(string text)
    {
        base.SetData(text);
        dialogueTextElement.text = text;

        // Texts longer than textSizeForPreferredWidth characters get the fixed preferredWidth.
        // With the default 22, that means 23 or more characters. Shorter texts get -1, which
        // clears the override so the layout sizes the bubble from its content.
        if (text.Length > textSizeForPreferredWidth)
            layElem.preferredWidth = preferredWidth;
        else
            layElem.preferredWidth = -1;
    }
}
