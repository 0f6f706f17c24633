using System.Collections.Generic;
using UnityEngine;

namespace Business
{
    /// <summary>
    /// A business the player can buy and place on a plot of the map (a food cart, a kiosk...). The
    /// settings hold one asset per business; BuildManager works on a clone of it, whose state,
    /// level and plot come from the save. Subclasses say when the business is ready and what its
    /// action gives.
    /// </summary>
    public abstract class BusinessItem : ScriptableObject
    {
        public enum State
        {
            Unknown,
            Locked,
            Available,
            AvailableFree,
            Gift,
            Built
        }

        /// <summary>
        /// The kind of plot a business is built on; a plot takes businesses of its own type.
        /// </summary>
        public enum BuildType
        {
        }

        public enum Type
        {
        }

        public string id;
        public int maxLvl = 1;
        public int price;
        public SoftCurrencyType currencyType = SoftCurrencyType.Coins;
        public BuildType buildType;
        public Type type;

        /// <summary>
        /// The state a new player's business starts in.
        /// </summary>
        public State state;

        public AssetBundleSprite avatarIcon;
        public AssetBundleSprite storeIcon;
        public AssetBundleSprite grayStoreIcon;

        [SerializeField] protected GameObject businessBuildingPrefab;

        /// <summary>
        /// One entry per level above the first: what has to be done to reach the next level.
        /// </summary>
        public List<UpgradableItemWithConditions> upgrades = new List<UpgradableItemWithConditions>();

        /// <summary>
        /// Whether the business shows its income cloud above the building.
        /// </summary>
        [System.NonSerialized] public bool activeCloud;

        public State CurrentState { get; set; }
        public int CurrentLevel { get; set; }
        public int BuildZoneID { get; set; }
        public BusinessBuilding BusinessBuilding { get; set; }

        public GameObject BusinessBuildingPrefab
        {
            get { return businessBuildingPrefab; }
        }

        public BusinessItem Clone()
        {
            return Instantiate(this);
        }

        public virtual void Init()
        {
            CurrentState = state;
            CurrentLevel = 0;
            activeCloud = false;
        }

        public abstract bool Ready();

        /// <summary>
        /// The business is used from its window.
        /// </summary>
        public virtual void Action()
        {
            if (BusinessBuilding != null)
            {
                BusinessBuilding.UpdateSkin();
            }
        }

        /// <summary>
        /// The business is used from the cloud above its building.
        /// </summary>
        public virtual void CloudAction()
        {
            activeCloud = false;
            if (BusinessBuilding != null)
            {
                BusinessBuilding.UpdateSkin();
            }
        }

        public virtual string GetStoreText()
        {
            return string.Empty;
        }

        /// <summary>
        /// The text of the cloud above the building; by default what the business gives.
        /// </summary>
        public virtual string GetCloudInfo()
        {
            return GetStoreText();
        }

        /// <summary>
        /// A business counts as bought once the player has built it (even if it was moved away),
        /// or when it was free.
        /// </summary>
        public bool IsBought()
        {
            return CurrentState == State.Built || CurrentState == State.AvailableFree;
        }

        /// <summary>
        /// Placing confirmed: a business not bought yet is paid for now.
        /// </summary>
        public void Build()
        {
            if (CurrentState == State.Available && price > 0
                && !MonoSingleton<GameController>.Instance.TrySubstractCurrency(price, currencyType))
            {
                return;
            }

            bool wasBuilt = CurrentState == State.Built;
            CurrentState = State.Built;
            if (!wasBuilt)
            {
                OnBuildAction();
            }

            if (BusinessBuilding != null)
            {
                BusinessBuilding.UpdateSkin();
            }
        }

        public virtual void OnBuildAction()
        {
            activeCloud = false;
        }

        /// <summary>
        /// Taken off its plot; it stays bought and can be built again for free.
        /// </summary>
        public void Remove()
        {
            CurrentState = State.AvailableFree;
            BuildZoneID = 0;
            activeCloud = false;
        }

        /// <summary>
        /// The upgrade that leads from the current level to the next, or null at the top level.
        /// </summary>
        public UpgradableItemWithConditions GetCurrentUpgradeItem()
        {
            if (CurrentLevel < 0 || CurrentLevel >= upgrades.Count || CurrentLevel >= maxLvl - 1)
            {
                return null;
            }

            return upgrades[CurrentLevel];
        }

        /// <summary>
        /// Plays the level that advances the current upgrade; the build manager counts the level
        /// when it is completed.
        /// </summary>
        public void IncreaseProgressByPlay()
        {
            UpgradableItemWithConditions upgradeItem = GetCurrentUpgradeItem();
            if (upgradeItem == null)
            {
                return;
            }

            MonoSingleton<GameController>.Instance.BuildManager.currentBusinessItem = this;
            upgradeItem.upgrade.PlayLevel();
        }

        /// <summary>
        /// Moves to the next level once the current upgrade is done.
        /// </summary>
        public void Upgrade()
        {
            UpgradableItemWithConditions upgradeItem = GetCurrentUpgradeItem();
            if (upgradeItem == null || upgradeItem.upgrade.currentProgress < upgradeItem.upgrade.progress)
            {
                return;
            }

            CurrentLevel++;
            if (BusinessBuilding != null)
            {
                BusinessBuilding.UpdateSkin();
            }
        }
    }
}
