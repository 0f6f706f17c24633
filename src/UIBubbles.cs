/*
 * Pools speech bubbles by kind and shows them over characters. Dialogue and icon bubbles each have
 * their own list and prefab. ShowBubble reuses an inactive bubble of the requested kind, or else
 * creates a new one with its own copy of the spot markers. It then calls Show on it and returns it
 * through the out parameter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CharacterSystem;

public class UIBubbles : MonoBehaviour
{
    public enum ShowSide
    {
      Left,
      Right
    }

    public Transform parent;

    public UIDialogueBubble dialogueBubble;
    public UIIconsBubble iconsBubble;

    List<UIBubble> dialogueBubbles = new List<UIBubble>();
    List<UIBubble> iconsBubbles = new List<UIBubble>();
    public UIDialogueBubbleCharacterPoints bubbleSpots;

    void Awake()
    {

    }

    public void ShowBubble<T>(BaseCharacter baseCharacterController, string text, out UIBubble bubble, ShowSide side = ShowSide.Right) where T : UIBubble
    {
        List<UIBubble> pool = null;
        UIBubble instance = null;

        // Only UIDialogueBubble and UIIconsBubble have a pool and a prefab here.
        if(typeof(T) == typeof(UIDialogueBubble)){
          pool = dialogueBubbles;
          instance = dialogueBubble;
        } else if(typeof(T) == typeof(UIIconsBubble)){
          pool = iconsBubbles;
          instance = iconsBubble;
        }

        // A bubble counts as free once it is no longer active in the hierarchy, for example after
        // HideImmediate.
        bubble = pool.Find(IsInactive<T>);
        if(bubble == null)
        {
            bubble = Instantiate(instance);
            pool.Add(bubble);
            UIDialogueBubbleCharacterPoints spots = Instantiate(bubbleSpots);
            bubble.bubbleSpots = spots;

            // Each new bubble and its spots are placed under the shared parent with their scale
            // reset to one, since reparenting keeps world scale.
            spots.transform.SetParent(parent);
            bubble.transform.SetParent(parent);
            bubble.transform.localScale = Vector3.one;
            spots.transform.localScale = Vector3.one;
        }

        bubble.Show(baseCharacterController, text, side);
    }

    static bool IsInactive<T> (UIBubble e) where T : UIBubble => !e.gameObject.activeInHierarchy;
}
