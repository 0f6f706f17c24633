/*
 * Base popup for buying a booster with coins. SetData stores the booster type, swaps the shown
 * booster for the prefab named after the type, and shows its localized name and coin price. The
 * buy and close buttons close the window with Accepted or Denied, and the opener's callback acts
 * on that result.
 */
using System.Linq;
using Assets.Scripts.Core.EventSystem;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBuyBoosterWindow : UIPopupWindow
{
    public RectTransform BoosterContainer;
    public TMP_Text CoinsCount;
    public TMP_Text boosterName;
    [Expanded]
    public GameObjectArraySO boosters;

    protected BoosterType _currBooster;

    
    protected RectTransform _booster;

    public virtual UIPopupWindow SetData(BoosterType boosterType, int coins)
    {
        _currBooster = boosterType;


        if (_booster)
        {
            Destroy(_booster.gameObject);
        }

        var boosterPrefab = boosters.array.FirstOrDefault(x => x.name == boosterType.ToString());

        // If no prefab matches, the container stays empty, because the previous visual has already
        // been destroyed.
        if (boosterPrefab)
        {
            _booster = Instantiate(boosterPrefab).transform as RectTransform;
            _booster.SetParent(BoosterContainer, false);
            _booster.localPosition = Vector3.zero;
        }

        boosterName.text = Language.Get(string.Format("Gift.{0}", boosterType.ToString()), "Match3");

        CoinsCount.text = coins.ToString();
        return this;
    }

    #region BUTTONS_ACTIONS
    public virtual void ButtonBuyAction()
    {
        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
    }

    public void ButtonCloseAction()
    {
        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Denied });
    }
    #endregion
}
