/*
 * Shows a tappable income marker over a built business on the map and, when tapped, collects the
 * income and can fly a copy of its icon to the matching currency counter. Init must run first: it
 * binds the item, marks it as having a cloud and resolves the counter transforms that Action's
 * animation relies on. The cloud removes itself once the item's activeCloud flag is cleared.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
  public class UIBusinessCloud : UICloud, ILocalize
  {
    public TMPro.TextMeshProUGUI info;
    public Image Icon;

    public BusinessItem item;
    private UIGameWindow gameUI;
    private Transform currencyParent;
    
    private RectTransform _cachedCurrencyParent;
    private Vector3[] _cashedPath = new Vector3[3];

    public void Init(BusinessItem item, Vector3 offset)
    {
      this.item = item;
      this.gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
      this.currencyParent = gameUI.currencyController.GetCurrencyItem(item.currencyType).GetIconTransform();
      _cachedCurrencyParent = currencyParent.GetComponent<RectTransform>();
      // Setting this flag stops the cloud manager from spawning a second cloud for the same item.
      item.activeCloud = true;
      info.text = item.GetCloudInfo();
      SetTarget(item.BusinessBuilding.buildingObject.transform, offset);
    }

    public override void UpdateCloud()
    {
      if (!item.activeCloud)
        Destroy(gameObject);
    }

    public override void Action()
    {
      MonoSingleton<GameController>.Instance.UINotificationController.RemoveNotifier(
        UINotificationNames.Names.BusinessNode, item.id
      );
      
      item.CloudAction();

      if (item.storeIcon == null)
      {
        Image cloneIcon = this.InstantiateClone(Icon, Sibling.SetAsLastSibling);
        cloneIcon.transform.parent = currencyParent.parent;

        _cashedPath[0] = Icon.transform.position;
        _cashedPath[2] = currencyParent.position;
        // The middle control point sums the end points' x and y, scales them by Mathf.Sin(45) and
        // halves them, and takes the counter's z, giving DOPath a three-point curve.
        _cashedPath[1] = new Vector3(
          (
            (_cashedPath[0].x + _cashedPath[2].x) *
            Mathf.Sin(45)
          ) / 2f,
          (
            (_cashedPath[0].y + _cashedPath[2].y) *
            Mathf.Sin(45)
          ) / 2f,
          currencyParent.position.z
        );
        
        Tween path = cloneIcon.transform.DOPath(_cashedPath, 1f, PathType.CatmullRom, PathMode.Full3D, 10)
          .OnComplete(
            () =>
            {
              // The clone is removed as soon as the path tween completes.
              DestroyImmediate(cloneIcon.gameObject);
            }
          );

        // Joined with the path so the icon resizes to the counter icon's size over the same
        // second.
        Tween size = cloneIcon.rectTransform.DOSizeDelta(_cachedCurrencyParent.sizeDelta, 1f);

        var sequence = DOTween.Sequence();
        sequence.Append(path);
        sequence.Join(size);

        sequence.Play();
      }
    }

    public void OnLanguageSwitch()
    {
      if (item != null)
        info.text = item.GetCloudInfo();
    }
  }
}
