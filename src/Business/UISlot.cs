/*
 * Drives one business slot in the store UI for the BusinessItem in item. UpdateSlotInfo must run
 * after item is set or its state changes: it sets the buttons, price and upgrade block for each
 * state and hides the slot for gifts. Update then runs every frame for built items only, showing a
 * countdown for timed items or an availability note for daily ones, and toggling the income
 * button. Button handlers forward to BusinessStore.Instance or to the item itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
    public class UISlot : MonoBehaviour
    {
        public TMP_Text price;
        public TMP_Text title;
        public TMP_Text description;
        public TMP_Text incomeBtnText;
        public TextMeshProUGUI accessInforamtion;
        
        public Button buyBtn;
        public GameObject buyBtnObj;
        public Button moveBtn;
        public GameObject moveBtnObj;
        public Button incomeBtn;
        public GameObject incomeBtnObj;
        public Button reBuildBtn;
        public GameObject reBuildBtnObj;
        public GameObject coin;

        public Image icon;
        public Image typeIcon;

        public GameObject priceGO;
        public UIPrice upgradePrice;
        public GameObject playUpgradeButton;
        public GameObject buyUpgradeButton;
        public GameObject upgradeButton;
        public GameObject levelBlock;
        public UIProgressBar upgradeProgressBar;
        public TMP_Text upgradeProgressStatus;
        public TMP_Text levelText;

        /// <summary>
        /// Update skips work while this is null, but UpdateSlotInfo and the upgrade handlers
        /// dereference it, so it must be set before they are called.
        /// </summary>
        public BusinessItem item;


        private void Update()
        {
            if (item != null && item.state == BusinessItem.State.Built)
            {
                if (item is TimedBusinessItem)
                {
                    var timedItem = (TimedBusinessItem) item;
                    // Seconds left in the current level's period: that level's duration minus the
                    // time elapsed since startTime. For example, a 3600 duration started 1000
                    // seconds ago leaves 2600.
                    int timeCount = timedItem.time[timedItem.level] - (DateTimeUtils.GetCurrentTime() - timedItem.startTime);

                    if (timeCount > 0)
                    {
                        // Splits the remainder into hours, minutes and seconds without zero
                        // padding, so 2600 shows as 0:43:20 and 3605 as 1:0:5.
                        int hours = timeCount / 3600;
                        int minutes = (int) (timeCount % 3600f / 60f);
                        int sec = (int) (timeCount % 3600f % 60f);

                        accessInforamtion.text = string.Format("{0}:{1}:{2}", hours, minutes, sec);

                        if (incomeBtnObj.activeInHierarchy)
                        {
                            incomeBtnObj.SetActive(false);
                        }
                    }
                    else if (item.Ready())
                    {
                        // Time is up and the item reports ready, so the income button is shown.
                        // The countdown text is cleared only at the moment the button switches on.
                        if (!incomeBtnObj.activeInHierarchy)
                        {
                            incomeBtnObj.SetActive(true);
                            accessInforamtion.text = string.Empty;
                        }
                    }
                    else
                    {
                        // Time is up but the item is not ready: the income button stays hidden and
                        // the last countdown text is left as it was.
                        incomeBtnObj.SetActive(false);
                    }
                }
                else if (item is DailyBusinessItem)
                {
                    var dailyItem = (DailyBusinessItem) item;

                    // Daily items have no countdown, so the note only reflects what Ready reports.
                    if (!dailyItem.Ready())
                    {
                        accessInforamtion.text = "Today is no longer available";
                    }
                    else
                    {
                        accessInforamtion.text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Buy, MakeAction and ReBuild pass their argument straight to BusinessStore.Instance,
        /// which need not be the slot's item field.
        /// </summary>
        public void Buy(BusinessItem item)
        {
            BusinessStore.Instance.Buy(item);
        }

        public void Move(BusinessItem item)
        {
            // The store's Move runs only if the popup callback reports Accepted. Any other result
            // does nothing.
            UIAskPopup askPopupWindow = UIMainController.Instance.GetWindow<UIAskPopup>("AskForMoveBusinessPopup");
            askPopupWindow.OpenPopup(delegate(PopupCallbackParameters callback) {
                if (callback.CallbackType == PopupCallbackType.Accepted)
                {
                    BusinessStore.Instance.Move(item);
                }
            }, false);
        }

        public void MakeAction(BusinessItem item)
        {
            BusinessStore.Instance.MakeAction(item);
        }

        public void ReBuild(BusinessItem item)
        {
            BusinessStore.Instance.ReBuild(item);
        }

        public void IncreaseProgressByPlay()
        {
            item.IncreaseProgressByPlay();
        }

        public void IncreaseProgressByBuy()
        {
            // Pays the price currently shown on the upgrade price widget, which UpdateSlotInfo set
            // from the price entry for the current progress step.
            item.IncreaseProgressByBuy(upgradePrice.price);
        }

        public void Upgrade()
        {
            item.Upgrade();
        }

        /// <summary>
        /// Lays out the slot from item.state. Each non-gift state sets the price block, coin and
        /// action buttons explicitly, so no button from an earlier state stays visible.
        /// </summary>
        public void UpdateSlotInfo()
        {
            switch (item.state)
            {
                case BusinessItem.State.Locked:
                    priceGO.SetActive(true);
                    // Locked shows the word Locked in the price block and offers no action.
                    price.text = "Locked";
                    accessInforamtion.text = string.Empty;
                    moveBtnObj.SetActive(false);
                    buyBtnObj.SetActive(false);
                    reBuildBtnObj.SetActive(false);
                    incomeBtnObj.SetActive(false);
                    coin.SetActive(false);
                    SetUpgradePanel(false);
                    break;
                case BusinessItem.State.Available:
                    priceGO.SetActive(true);
                    price.text = item.price.ToString();
                    accessInforamtion.text = string.Empty;
                    moveBtnObj.SetActive(false);
                    buyBtnObj.SetActive(true);
                    reBuildBtnObj.SetActive(false);
                    incomeBtnObj.SetActive(false);
                    coin.SetActive(true);
                    SetUpgradePanel(false);
                    break;
                // AvailableFree shows no price, and the rebuild button takes the place of the buy
                // button.
                case BusinessItem.State.AvailableFree:
                    priceGO.SetActive(false);
                    accessInforamtion.text = string.Empty;
                    moveBtnObj.SetActive(false);
                    buyBtnObj.SetActive(false);
                    reBuildBtnObj.SetActive(true);
                    incomeBtnObj.SetActive(false);
                    coin.SetActive(false);
                    SetUpgradePanel(false);
                    break;
                case BusinessItem.State.Built:
                    priceGO.SetActive(false);
                    accessInforamtion.text = string.Empty;
                    moveBtnObj.SetActive(true);
                    buyBtnObj.SetActive(false);
                    reBuildBtnObj.SetActive(false);
                    incomeBtnObj.SetActive(true);
                    coin.SetActive(false);
                    // The upgrade block appears only for items with more than one level.
                    if (item.maxLvl > 1)
                    {
                        var currentUpgradeItem = item.GetCurrentUpgradeItem();
                        // With no current upgrade entry, or one that is not ready, only the level
                        // number is shown, as level + 1, so level 0 reads as 1.
                        if (currentUpgradeItem == null || !currentUpgradeItem.IsReady())
                        {
                            SetUpgradePanel(false);
                            levelBlock.SetActive(true);
                            levelText.text = (item.level + 1).ToString();
                        }
                        else
                        {
                            int currentProgress = currentUpgradeItem.upgrade.currentProgress;
                            bool isPlayable = currentProgress < currentUpgradeItem.upgrade.progress;
                            playUpgradeButton.SetActive(isPlayable);
                            
                            // currentProgress indexes the price list, so buying is offered only
                            // while a price exists for the current step.
                            if (currentProgress < currentUpgradeItem.prices.Count)
                            {
                                Price nextPrice = currentUpgradeItem.prices[currentProgress];
                                // A price value of -1 hides the buy button. Any other price is
                                // shown on the widget for IncreaseProgressByBuy to pay.
                                if (nextPrice.value == -1 && nextPrice != null)
                                {
                                    buyUpgradeButton.SetActive(false);
                                }
                                else
                                {
                                    buyUpgradeButton.SetActive(true);
                                    upgradePrice.Refresh(nextPrice);
                                }
                            }
                            else
                            {
                                buyUpgradeButton.SetActive(false);
                            }

                            // Exactly one of play and upgrade is shown: progress 2 of 3 shows
                            // play, and 3 of 3 shows upgrade.
                            upgradeButton.SetActive(!isPlayable);
                            upgradeProgressBar.gameObject.SetActive(true);
                            upgradeProgressBar.SetData(currentUpgradeItem.upgrade.progress,
                                currentUpgradeItem.upgrade.currentProgress, currentUpgradeItem.upgrade.currentProgress, false, false);
                            // Shows progress as text, for example 2 / 3.
                            upgradeProgressStatus.text = string.Format("{0} / {1}", currentUpgradeItem.upgrade.currentProgress, currentUpgradeItem.upgrade.progress);
                            levelBlock.SetActive(true);
                            levelText.text = (item.level + 1).ToString();
                        }
                    }
                    else
                    {
                        SetUpgradePanel(false);
                    }
                    break;
                // Gift sets nothing here; the slot itself is hidden below.
                case BusinessItem.State.Gift:
                    break;
                default:
                    Debug.Log("Wrong Item State");
                    break;
            }

            // Hides the slot for gifts and reactivates it for every other state. A slot hidden as
            // a gift reappears when its item changes state and this method runs again.
            if (item.state == BusinessItem.State.Gift)
            {
                gameObject.SetActive(false);
            }
            else if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shows or hides the whole upgrade block together: the play, buy and upgrade buttons, the
        /// progress bar and the level number.
        /// </summary>
        private void SetUpgradePanel(bool state)
        {
            playUpgradeButton.SetActive(state);
            buyUpgradeButton.SetActive(state);
            upgradeButton.SetActive(state);
            upgradeProgressBar.gameObject.SetActive(state);
            levelBlock.SetActive(state);
        }
    }
}
