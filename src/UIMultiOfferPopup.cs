/*
 * Fills slots in the popup's pack layout with placeholder copies of placeholderPrefab. RemovePack
 * puts one at the removed pack's index in the layout's child list and closes the pack, while
 * AddEmpty appends one. InstantiatePrefab parents each copy under the layout, resets its scale,
 * activates it and makes it the first sibling.
 */
using System; 
using System.Collections.Generic; 
using UnityEngine; 

public class UIMultiOfferPopup : UICombinedSpecialOfferPopup {
  public RectTransform placeholderPrefab;

  public override void RemovePack(UIBaseSpecialOfferPopup pack) {
    allPacks.Remove(pack);
    var index = packsLayout.rectChildren.FindIndex(x => x == pack.transform as RectTransform);
    var replacer = InstantiatePrefab(placeholderPrefab);
    packsLayout.rectChildren[index] = replacer;
    packsLayout.SetDirty();
    pack.CloseWindow();
  }

  public override void AddEmpty(SpecialOfferMiniPack mp) {
    var replacer = InstantiatePrefab(placeholderPrefab);
    packsLayout.AddChild(replacer);
  }

  private RectTransform InstantiatePrefab(RectTransform placeholderPrefab) {
    var placeholderPack = UnityEngine.Object.Instantiate(placeholderPrefab);
    placeholderPack.SetParent(packsLayout.transform);
    placeholderPack.localScale = Vector3.one;
    placeholderPack.gameObject.SetActive(true);
    placeholderPack.SetAsFirstSibling();
    return placeholderPack;
  }
}
