/*
 * Drives one business entry: it shows lock, buy, build, income and upgrade controls according to
 * the business item's state, and turns button clicks into calls on the item and the build manager.
 * OnOriginSet detects timed businesses and fills the view through UpdateInfo. For timed businesses
 * that are built, Update calls SetProgressState every frame to run the countdown and switch the
 * income button between gray and green. The upgrade button starts a rebuild and adds a one-shot
 * handler on the build manager's confirm event, which plays an optional cutscene and upgrades the
 * item.
 */
using Assets.Scripts.Quests;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
  public class UIBusinessItem : UIObject<BusinessItem>
  {
    [ConstantsAttribute("BuyIapSource")]
    public IntConstant buySourceId;
    [ConstantsAttribute("BuyIapSourceType")]
    public IntConstant buySourceTypeId;
    [SerializeField]
    protected Image avatarIcon;
    [SerializeField]
    protected TMP_Text titleText;
    [SerializeField]
    protected Button lockedButton;
    [SerializeField]
    protected UIPrice buyButton;
    [SerializeField]
    protected Button buildButton;
    [SerializeField]
    protected Image storeIcon;
    [SerializeField]
    protected TMP_Text storeText;
    [SerializeField]
    protected Button actionButton;
    [SerializeField]
    protected TMP_Text actionText;
    [SerializeField]
    protected UIProgressBarWithInfo actionProgress;
    [SerializeField]
    protected Button playButton;
    [SerializeField]
    protected RectTransform upgradeRoot;
    [SerializeField]
    protected TMP_Text upgradeProgressText;
    [SerializeField]
    protected Button upgradeButton;
    [SerializeField]
    protected RectTransform descriptionRoot;
    [SerializeField]
    protected TMP_Text descriptionText;
    [SerializeField]
    protected RectTransform levelRoot;
    [SerializeField]
    protected TMP_Text levelText;
    [SerializeField]
    protected Button removeButton;
    [SerializeField]
    protected Button infoButton;
    [SerializeField]
    protected Sprite grayButtonBack;
    [SerializeField]
    protected Sprite greenButtonBack;
  
    /// <summary>
    /// Set in OnOriginSet when the item is a TimedBusinessItem; Update does nothing without it.
    /// </summary>
    protected bool isTimedBusiness;
    /// <summary>
    /// True once the ready, green look has been applied, so SetProgressState does not redo it every
    /// frame. UpdateInfo, a countdown reaching zero and a click while not ready all clear it.
    /// </summary>
    protected bool isActive;
    protected TimedBusinessItem timedBusiness;
    /// <summary>
    /// Holds the confirm handler from the last upgrade click, so that a repeated click unsubscribes
    /// it instead of stacking handlers.
    /// </summary>
    private Action<BusinessItem> pendingConfirmBuild;
  
    protected override void OnOriginSet()
    {
      base.OnOriginSet();
    
      if (Origin is TimedBusinessItem)
      {
        timedBusiness = (TimedBusinessItem)Origin;
        isTimedBusiness = true;
      }

      UpdateInfo();
      
      if (avatarIcon)
        avatarIcon.sprite = Origin.avatarIcon.GetSource();

      if (storeIcon)
        storeIcon.sprite = Origin.storeIcon.GetSource();
      
      if (buyButton)
        buyButton.OnOriginSet(new Price(){ value = Origin.price, currencyType = Origin.currencyType});
    }
  
    public virtual void UpdateInfo()
    {
      // Available and AvailableFree share one layout; inside it, IsBought picks the buy or the
      // build button.
      switch (Origin.CurrentState)
      {
        case BusinessItem.State.Locked:
          SetLockedState();
          break;
        case BusinessItem.State.Available:
        case BusinessItem.State.AvailableFree:
          SetAvailableState();
          break;
        case BusinessItem.State.Built:
          SetBuiltState();
          break;
      }
      
      if (titleText)
        titleText.text = Language.Get(Origin.id + ".Title", "Business");
      
      if (descriptionText)
        descriptionText.text = Language.Get(Origin.id + ".Description", "Business");
      
      if (actionText)
        actionText.text = Language.Get(Origin.id + ".Income", "Business");

      if (storeText)
      {
        string StoreText = Origin.GetStoreText();
        if (!string.IsNullOrEmpty(StoreText))
        {
          storeText.gameObject.SetActive(true);
          storeText.text = StoreText;
        }
        else
        {
          storeText.gameObject.SetActive(false);
        }
      }
      
      // Runs after the state layout, so for a built item its choice about upgradeRoot is the one
      // that stands.
      if(Origin.IsBought())
        SetUpgradeState();

      // Forces the next SetProgressState pass to reapply the ready look.
      isActive = false;
    }
  
    public void SetLockedState()
    {
      lockedButton.gameObject.SetActive(true);
      buyButton.gameObject.SetActive(false);
      removeButton.gameObject.SetActive(false);
      buildButton.gameObject.SetActive(false);
      actionButton.gameObject.SetActive(false);
      actionProgress.gameObject.SetActive(false);
      upgradeRoot.gameObject.SetActive(false);
      descriptionRoot.gameObject.SetActive(false);
    }

    public void SetAvailableState()
    {
      if (Origin.IsBought())
      {
        buildButton.gameObject.SetActive(true);
        buyButton.gameObject.SetActive(false);
      }
      else
      {
        buyButton.gameObject.SetActive(true);
        buildButton.gameObject.SetActive(false);
      }
      removeButton.gameObject.SetActive(false);
      
      lockedButton.gameObject.SetActive(false);
      actionButton.gameObject.SetActive(false);
      actionProgress.gameObject.SetActive(false);
      upgradeRoot.gameObject.SetActive(false);
      descriptionRoot.gameObject.SetActive(false);
    }

    public void SetBuiltState()
    {
      actionButton.gameObject.SetActive(true);
      actionProgress.gameObject.SetActive(true);
      removeButton.gameObject.SetActive(true);

      lockedButton.gameObject.SetActive(false);
      buyButton.gameObject.SetActive(false);
      buildButton.gameObject.SetActive(false);

      descriptionRoot.gameObject.SetActive(false);
    }
  
    public void SetUpgradeState()
    {
      if (Origin.maxLvl > 1)
      {
        levelRoot.gameObject.SetActive(true);
        // The displayed level is CurrentLevel plus one, so level 0 reads as 1.
        levelText.text = (Origin.CurrentLevel + 1).ToString();
      }
    
      UpgradableItemWithConditions item = Origin.GetCurrentUpgradeItem();
    
      // The panel is hidden when there is no upgrade entry or the item is not built. If neither
      // branch matches, for example at max level, it keeps its previous visibility.
      if (!item || Origin.CurrentState != BusinessItem.State.Built)
      {
        upgradeRoot.gameObject.SetActive(false);
      }
      else if (Origin.CurrentLevel < Origin.maxLvl && Origin.maxLvl > 1 && item.IsReady())
      {
        upgradeRoot.gameObject.SetActive(true);
        upgradeProgressText.text = string.Format("{0}/{1}", item.upgrade.currentProgress, item.upgrade.progress);
        // Play shows while progress is short of the target and Upgrade once it is reached, e.g.
        // 3/5 shows Play and 5/5 shows Upgrade.
        playButton.gameObject.SetActive(item.upgrade.currentProgress < item.upgrade.progress);
        upgradeButton.gameObject.SetActive(item.upgrade.currentProgress >= item.upgrade.progress);
      }
    }
    
    public void SetProgressState()
    {
      if (isTimedBusiness)
      {
        // Remaining seconds are the level duration minus the time since StartTime. For example, a
        // duration of 3600 started 600 s ago leaves 3000, drawn as 600 of 3600 with the text
        // 00:50:00.
        int time = timedBusiness.Time[timedBusiness.CurrentLevel] - (DateTimeUtils.GetCurrentTime() - timedBusiness.StartTime);
        int maxTime = timedBusiness.Time[timedBusiness.CurrentLevel];
        
        if (time >= 0)
        {
          actionProgress.SetData(maxTime, maxTime - time, maxTime - time);

          int hours = time / 3600;
          int minutes = (time % 3600) / 60;
          int seconds = (time % 3600) % 60;
        
          actionProgress.InfoText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);

          // Checking interactable makes the gray swap happen once per countdown rather than every
          // frame.
          if (actionButton.interactable)
          {
            actionButton.image.sprite = grayButtonBack;
            storeIcon.sprite = Origin.grayStoreIcon.GetSource();
            actionButton.interactable = false;
          }
          
          // At exactly zero, isActive is cleared so the ready look can be applied on a later
          // frame.
          if (time == 0)
            isActive = false;
        }
        else
        {
          // Once the ready look is set, later frames leave it alone until isActive is cleared.
          if (isActive)
            return;
          
          if (Origin.Ready())
          {
            actionButton.interactable = true;
            storeIcon.sprite = Origin.storeIcon.GetSource();
            actionButton.image.sprite = greenButtonBack;
            actionProgress.SetData(maxTime, maxTime, maxTime);
            isActive = true;
            actionButton.gameObject.SetActive(true);
          }
          else
          {
            // Past the deadline but not Ready, the button stays visible with the gray look.
            // Because isActive stays false, this check repeats every frame.
            actionButton.gameObject.SetActive(true);
            actionButton.image.sprite = grayButtonBack;
            storeIcon.sprite = Origin.grayStoreIcon.GetSource();
          }
        }
      }
    }
    
    public void OnActionButtonClick()
    {
      // Clearing isActive lets the following Update re-evaluate the button after the action.
      if (!Origin.Ready())
        isActive = false;
      Origin.Action();
    }

    public void OnBuyButtonClick()
    {
      // With too little currency, the bank popup opens tagged with the purchase-source constants
      // and this item's id. Otherwise the Journal closes and building starts.
      if (GameController.Instance.GetCurrency(Origin.currencyType) < Origin.price)
      {
        UIBankPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
        window.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
        window.OpenWindow(buySourceTypeId, buySourceId, Origin.id);
      }
      else
      {
        UIBaseWindow tab = MonoSingleton<UIMainController>.Instance.GetWindow("Journal");
        tab.CloseWindow();
        MonoSingleton<GameController>.Instance.BuildManager.StartBuild(Origin);
      }
    }
    
    public void OnUpradeButtonClick()
    {
      // Collects pending income first, then refreshes the row.
      Origin.CloudAction();

      UpdateInfo();

      Action<BusinessItem> onConfirmBuild = null;

      // The handler ignores confirmations for other items and unsubscribes itself on the first one
      // for this item.
      onConfirmBuild = (item) =>
      {
        if (item == Origin)
        {
          GameController.Instance.BuildManager.OnConfirmBuild -= onConfirmBuild;
          // The cutscene name is read from the upgrades entry at CurrentLevel before Upgrade is
          // called.
          string scriptableObjectName = Origin.upgrades[Origin.CurrentLevel].cutsceneObjectName;

          if (!string.IsNullOrEmpty(scriptableObjectName))
          {
            UIQuestJournalWindow journal = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            journal.CloseWindow();
            MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.ReadFromScriptableObject("Business/BusinessActionsScriptableObjects", scriptableObjectName, new Quest(), true);
            MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.DoStart();
          }
          
          Origin.Upgrade();
        }
      };

      // Removing a handler that has already unsubscribed itself is a no-op for C# events, so this
      // only matters for an earlier click that was never confirmed.
      if (pendingConfirmBuild != null)
        GameController.Instance.BuildManager.OnConfirmBuild -= pendingConfirmBuild;
      pendingConfirmBuild = onConfirmBuild;
      GameController.Instance.BuildManager.OnConfirmBuild += onConfirmBuild;

      // The upgrade happens only when the build manager raises OnConfirmBuild for this item.
      OnRebuildButtonClick();
    }
    
    public void OnPlayButtonClick()
    {
      Origin.IncreaseProgressByPlay();
    }

    public void OnMoveButtonClick()
    {
      UIAskPopup windows = MonoSingleton<UIMainController>.Instance.GetWindow<UIAskPopup>("AskForMoveBusinessPopup");
      // The move starts only if the player accepts the popup; any other callback type does
      // nothing.
      windows.OpenPopup((callback) =>
      {
        if (callback.CallbackType == PopupCallbackType.Accepted)
        {
          UIBaseWindow tab = MonoSingleton<UIMainController>.Instance.GetWindow("Journal");
          tab.CloseWindow();
          GameController.Instance.BuildManager.StartMove(Origin);
        }
      });
    }

    public void OnRebuildButtonClick()
    {
      UIBaseWindow tab = MonoSingleton<UIMainController>.Instance.GetWindow("Journal");
      tab.CloseWindow();
      GameController.Instance.BuildManager.StartBuild(Origin);
    }

    public void OnInfoButtonClick()
    {
      // UpdateInfo's state layouts also hide this panel.
      descriptionRoot.gameObject.SetActive(!descriptionRoot.gameObject.activeSelf);
    }

    protected virtual void Update()
    {
      if (!isTimedBusiness)
        return;

      if (Origin.CurrentState == BusinessItem.State.Built)
      {
        SetProgressState();
      }
    }
  }
}
