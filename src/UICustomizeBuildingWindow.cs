/*
 * Shows a building's skin options as pooled list elements, previews the clicked skin on the
 * building, and on accept applies it, buys it, or sends the player to the bank popup.
 * OpenCustomizeBuildingWindow must run first because it sets the target building, the callback and
 * the starting selection that every later handler reads. Accept, decline and escape all end in
 * CloseCustomizeBuildingWindow, which reports Accepted to the stored callback once and then clears
 * it. In free mode, skins are applied through GetFreeCustomization instead of being bought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Ads;

public class UICustomizeBuildingWindow : UIBaseWindow
{
    public UICustomizeBuildingElement customizeBuildingTemplate;
    public Transform customizeBuildingsRoot;
    public UIAdvancedLayoutGroup advancedLayoutGroup;
    public UICustomizeBuildingHint hintElement;
    public GameObject elementsPoolContainer;
    public GameObject declineButton;

    private Action<PopupCallbackParameters> _callback;

    private Building _targetBuilding;
    public bool includeLockedSkins = false;

    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;
    [Constants("BuyIapSources")]
    public IntConstant buySourceId;

    /// <summary>
    /// Был ли изменён скин. Используется в аналитике.
    /// </summary>
    private BuildingSkinOption _skinAfter;
    private BuildingSkinOption _selectedSkin;

    private bool _freeCustomization = false;

    private List<UICustomizeBuildingElement> _list = new List<UICustomizeBuildingElement>();

    UIPool<UICustomizeBuildingElement> _elementsPool;

    public event Action<PopupCallbackParameters> OnClose;

    protected override void CreateWindow()
    {
        base.CreateWindow();

        // The pool is built once per window creation, and each open reuses it through
        // ClearElements and FillElements.
        _elementsPool = new UIPool<UICustomizeBuildingElement>(customizeBuildingTemplate, customizeBuildingsRoot, 3, elementsPoolContainer);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        if (hintElement != null)
            hintElement.HideHint();
    }

    public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization = false)
    {
        // Other windows are auto-closed before this one opens, so OpenWindow's hint reset happens
        // on a clean screen.
        MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow<UIGameFUEWindow>();

        OpenWindow();
        _callback = callback;

        _targetBuilding = building;

        // Both fields start at the building's current skin, so FillElements marks that skin
        // active, and accepting without a click keeps it.
        _skinAfter = _targetBuilding.GetCurrentBuildingSkin();
        _selectedSkin = _targetBuilding.GetCurrentBuildingSkin();

        _freeCustomization = freeCustomization;

        Dictionary<string, BuildingSkinOption> skinOptions = _targetBuilding.SkinOptions;

        // Runs before FillElements so the placements are already set when elements receive their
        // skin options.
        CheckAdvertisement(skinOptions);
        ClearElements();
        FillElements(skinOptions.Values);

        if (declineButton != null)
        {
            declineButton.SetActive(!freeCustomization);
        }
    }

    private void CheckAdvertisement(Dictionary<string, BuildingSkinOption> skinOptions)
    {
        int i = 0;
        // The counter rises for every option, including purchased ones, so positions follow the
        // dictionary's enumeration order. For A (purchased), B, C: A is skipped at 1, B may get
        // Customization_2, and C may get Customization_3. Any fourth option is never given a
        // placement here.
        foreach (KeyValuePair<string, BuildingSkinOption> kvp in skinOptions)
        {
            i++;
            if (kvp.Value.Purchased)
                continue;

            if (i == 2 && MonoSingleton<AdvertisementManager>.Instance.IsReady("Customization_2"))
                kvp.Value.placement = "Customization_2";
            else if (i == 3 && MonoSingleton<AdvertisementManager>.Instance.IsReady("Customization_3"))
                kvp.Value.placement = "Customization_3";
        }
    }

    public void OnAcceptButtonClick()
    {
        if (_freeCustomization)
        {
            _targetBuilding.GetFreeCustomization(_selectedSkin);
            CloseCustomizeBuildingWindow();
        }
        else
        {
            if (!_selectedSkin.Purchased)
            {
                // When buying fails, the window is only hidden, so the callback survives. The bank
                // popup's callback hides the HUD again and reopens this window with its state
                // intact.
                if (!_targetBuilding.BuyCustomiazation(_selectedSkin))
                {
                    HideCustomizeBuildingWindow();

                    UIBankPopup bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
                    bankPopup.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
                    // The item id joins the building name and skin name with an underscore, for
                    // example "Farm_Gold".
                    string itemId = $"{_targetBuilding.buildingName}_{_selectedSkin.Name}";
                    bankPopup.OpenPopup(
                        buySourceTypeId,
                        buySourceId,
                        itemId,
                        (x) => {
                            MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").HideHUD();
                            OpenWindow();
                        }, false);
                    MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").HideHUD();
                    return;
                }
            }

            // Checked again because a successful buy above goes on to this check, and nothing
            // happens if the skin is still not purchased.
            if (_selectedSkin.Purchased)
            {
                // The window closes before the skin update, so the callback fires first.
                CloseCustomizeBuildingWindow();
                _targetBuilding.TryUpdateCustomization(_selectedSkin);
            }
        }
    }

    public void TryUpdateLocaliztion()
    {
        _targetBuilding.TryUpdateCustomization(_selectedSkin);
    }

    public void OnDeclineButtonClick()
    {
        if (_freeCustomization)
        {
            _targetBuilding.GetFreeCustomization(_targetBuilding.GetDefaultCustomizeSkin());
            CloseCustomizeBuildingWindow();
        }
        else
        {
            // Restores the building's model to its current skin, undoing any preview made in
            // OnElementClick.
            _targetBuilding.UpdateGameObjectCurrentSkin(BuildingTransitionType.None);
            CloseCustomizeBuildingWindow();
        }
    }

    public void SelectBuildingSkin(int index)
    {
        // The index counts only the elements shown, so with locked skins filtered out, it can
        // differ from the skin's dictionary position. An index outside the list throws.
        OnElementClick(_list[index]);
    }

    void ClearElements()
    {
        _elementsPool.DestroyAll();
        _list.Clear();
    }

    void FillElements(IEnumerable<BuildingSkinOption> skinOptions)
    {
        if (includeLockedSkins)
        {
            foreach (BuildingSkinOption skinOption in skinOptions)
            {
                UICustomizeBuildingElement newElement = CreateNewElement();
                newElement.SetSkin(skinOption);

                newElement.SetActiveSkinIcon(skinOption == _selectedSkin);
            }
        }
        else
        {
            foreach (BuildingSkinOption skinOption in skinOptions)
            {
                if (skinOption.status == Shop.Status.locked)
                    continue;

                UICustomizeBuildingElement newElement = CreateNewElement();
                newElement.SetSkin(skinOption);

                newElement.SetActiveSkinIcon(skinOption == _selectedSkin);
            }
        }

        advancedLayoutGroup.RebuildLayout();
    }

    UICustomizeBuildingElement CreateNewElement()
    {
        UICustomizeBuildingElement newElement = _elementsPool.Get(true);
        newElement.transform.SetParent(customizeBuildingsRoot, false);

        // The lambda captures this element, so each button selects its own element.
        newElement.button.onClick.AddListener(() => OnElementClick(newElement));

        _list.Add(newElement);
        return newElement;
    }

    void OnElementClick(UICustomizeBuildingElement element)
    {
        if (hintElement != null)
            hintElement.ShowHint(element, _freeCustomization);

        _selectedSkin = element.SkinOption;
        // Only previews the model; the skin is applied or bought later in OnAcceptButtonClick.
        _targetBuilding.UpdateGameObjectSkin(element.SkinOption.Name, BuildingTransitionType.None);

        foreach (UICustomizeBuildingElement el in _list)
            el.SetActiveSkinIcon(false);
        element.SetActiveSkinIcon(true);
    }

    public void CloseCustomizeBuildingWindow()
    {
        TrackBuildingCustomized();

        // The callback is cleared after use, so a second close does not notify again. It always
        // reports Accepted, even when reached from decline or escape.
        if (_callback != null)
        {
            _callback(new PopupCallbackParameters()
            {
                CallbackType = PopupCallbackType.Accepted
            });
            _callback = null;
        }

        CloseWindow();
    }

    void HideCustomizeBuildingWindow()
    {
        // Unlike CloseCustomizeBuildingWindow, this skips tracking and the callback, so the window
        // can be reopened later.
        CloseWindow();
    }

    private void TrackBuildingCustomized()
    {
        // Without an analytics controller, tracking is skipped entirely.
        if (MonoSingleton<AnalyticsController>.HasInstance == false)
        {
            return;
        }

        var skin = _targetBuilding.GetCurrentBuildingSkin();

        if (_freeCustomization == false && _skinAfter != skin)
        {
        }

    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Reverts the preview the same way as a paid decline, whatever the free-customization
        // mode.
        _targetBuilding.UpdateGameObjectCurrentSkin(BuildingTransitionType.None);
        CloseCustomizeBuildingWindow();
    }
}
