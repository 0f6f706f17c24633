/*
 * A bubble whose text is a list of icon names separated by punctuation or spaces. Each name, in
 * order, fills the matching icon slot with a sprite loaded from an asset bundle.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIconsBubble : UIBubble
{
    public Image[] icons;

    public override void SetData(string text)
    {
        string[] replaces = {",", ".", "!", "?", ";", ":", " "};
        // Empty pieces are dropped, so "a, b" yields two names.
        var spl = text.Split(replaces, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < icons.Length; i++)
        {
            // Every slot is cleared and hidden first. It reappears only when a name exists for it
            // and its sprite loads, and names beyond the slot count are ignored.
            icons[i].sprite = null;
            icons[i].gameObject.SetActive(false);

            if (i < spl.Length)
            {
                var res = AssetBundlesLoader.Instance.GetResourceAsset<Sprite>("commonresources", "UI/BubbleIcons", spl[i], "png", true);
                if (res)
                {
                    icons[i].sprite = res;
                    icons[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
