/*
 * One chest tied to a match-3 level track: every match3Data.step levels the chest locks, and a
 * locked chest has a reward ready. SetChestState sets the lock when the current level lands on a
 * step boundary, and UseReward applies the products and clears the lock, the cutscene flag and the
 * reward indexes. PlayCutscene runs a quest-based cutscene once per cycle and can open the event
 * popup afterwards. Save and Load mirror the lock, the cutscene flag and the indexes into an
 * SChestEvent entry that is found by type and key.
 */
using System.Collections.Generic;
using UnityEngine;
using InGameEvents;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Products;

namespace Chests
{
    [NodeGroup("Chests")]
    public class ChestPart : EventPart
    {
        public bool autoChestRewardMode = false;
        public bool autoOpenStartPopup = false;

        public ChestMatch3Data match3Data;
        public QuestObject cutsceneObject;

        [SerializeField] protected AssetBundleUIChestObject chest;
        [SerializeField] protected ABProductsPack m_Pack;
        [SerializeField] protected ABProductsPack m_OverridePacks;

        /// <summary>
        /// Weighted-pick state passed by ref to GetWeightedProducts, persisted through Save and
        /// Load, and cleared by UseReward.
        /// </summary>
        protected int[] m_RewardIndexes;
        /// <summary>
        /// Set once the chest locks at a step boundary, meaning a reward can be collected;
        /// UseReward clears it.
        /// </summary>
        protected bool m_LockChest;

        /// <summary>
        /// Stored game level minus one, e.g. 6 gives 5; all the step arithmetic below uses this
        /// value.
        /// </summary>
        public virtual int CurrentLevel => MonoSingleton<GameController>.Instance.GetMatch3Level(match3Data.key, match3Data.type) - 1;
        public bool CutsceneViewed { get; set; }

        public virtual bool IsChestAvailable => true;

        public virtual bool CanGetReward => m_LockChest;
        /// <summary>
        /// With step 5, unlocked at CurrentLevel 7 gives 7 % 5 = 2, while locked gives 5, a full
        /// bar; step must be non-zero for the modulo.
        /// </summary>
        public virtual int CurrentProgress => !m_LockChest ? CurrentLevel % match3Data.step : match3Data.step;

        public override void OnInit()
        {
        }

        public override void Save(EventData.SEvent sEvent)
        {
            base.Save(sEvent);
            var chestSEvent = sEvent as SChestEvent;
            // The save entry for this chest is matched on type and key; the local shadows the
            // field, so this. is needed to read the configured data.
            var match3Data = chestSEvent.match3Levels.Find(x => x.type == this.match3Data.type && x.key == this.match3Data.key);
            if (match3Data == null)
            {
                // The first save creates the entry, copying type, key and step from the configured
                // data.
                match3Data = new ChestMatch3Data()
                {
                    type = this.match3Data.type,
                    key = this.match3Data.key,
                    step = this.match3Data.step
                };
                chestSEvent.match3Levels.Add(match3Data);
            }
            match3Data.cutsceneViewed = CutsceneViewed;
            match3Data.lockChest = m_LockChest;
            if (m_RewardIndexes != null)
            {
                // Copied, not shared, so later changes to m_RewardIndexes don't reach the saved
                // data until the next Save.
                match3Data.rewardIndexex = new int[m_RewardIndexes.Length];
                m_RewardIndexes.CopyTo(match3Data.rewardIndexex, 0);
            }
            else
            {
                match3Data.rewardIndexex = null;
            }
        }

        public override void Load(EventData.SEvent sEvent)
        {
            base.Load(sEvent);
            var chestSEvent = sEvent as SChestEvent;
            var match3Data = chestSEvent.match3Levels.Find(x => x.type == this.match3Data.type && x.key == this.match3Data.key);
            // Without a saved entry, only CutsceneViewed is reset; the lock and the indexes keep
            // their current values.
            if (match3Data == null)
            {
                CutsceneViewed = false;
                return;
            }
            CutsceneViewed = match3Data.cutsceneViewed;
            m_LockChest = match3Data.lockChest;
            if (match3Data.rewardIndexex == null)
            {
                m_RewardIndexes = null;
                return;
            }
            m_RewardIndexes = new int[match3Data.rewardIndexex.Length];
            match3Data.rewardIndexex.CopyTo(m_RewardIndexes, 0);
        }

        public List<Product> GetReward()
        {
            // Picks the level whose reward is given: the current level when locked exactly on a
            // step, otherwise the next step boundary. With step 5, level 7 gives (7/5+1)*5 = 10,
            // locked at 10 gives 10, and unlocked at 10 gives 15.
            int neededLevel = (CurrentLevel % match3Data.step != 0 || !m_LockChest) ? ((CurrentLevel / match3Data.step + 1) * match3Data.step) : CurrentLevel;
            // An override child whose Level equals neededLevel wins; otherwise the weighted pack
            // decides.
            if (m_OverridePacks != null)
            {
                ProductsPackWithLevel productsPackWithLevel = m_OverridePacks.GetProductsPack<NestedProductsPackWithLevel>().ChildPacks.Find((ProductsPackWithLevel x) => x.Level == neededLevel);
                if (productsPackWithLevel != null)
                {
                    return productsPackWithLevel.Products;
                }
            }
            NestedWeightedProductsPack productsPack = m_Pack.GetProductsPack<NestedWeightedProductsPack>();
            return productsPack.GetWeightedProducts(ref m_RewardIndexes);
        }

        public UIChest GetChest()
        {
            return chest != null ? chest.GetSource() : null;
        }

        public void SetChestState()
        {
            // Locks only on a step boundary, e.g. step 5 at CurrentLevel 10; at 11 nothing
            // changes, and a chest that is already locked stays locked.
            if (!m_LockChest && CurrentLevel % match3Data.step == 0)
            {
                m_LockChest = true;
            }
        }

        public void PlayCutscene()
        {
            // Skips when the cutscene already played this cycle or the event has not started.
            if (CutsceneViewed) return;
            if (!EventItem.IsStarted()) return;
            if (cutsceneObject == null)
            {
                Debug.LogWarning("Cutscene is null");
                // With no cutscene set, the popup can still open right away.
                if (autoOpenStartPopup)
                    EventItem.ShowPopup();
                return;
            }
            // Open FUE and bank windows are closed before the cutscene starts.
            UIGameFUEWindow fue_Window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            if (fue_Window.CurrentState != UIBaseWindow.WindowState.Closed)
                fue_Window.CloseWindow();

            var bank = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
            if (bank.CurrentState != UIBaseWindow.WindowState.Closed)
                bank.CloseWindow();

            Quest tmpQuest = new Quest();
            MonoSingleton<ActionManager>.Instance.ReadFromScriptableObject(cutsceneObject, tmpQuest, false);
            MonoSingleton<ActionManager>.Instance.DoStart();
            // The handler runs when the action queue finishes, which is what opens the popup after
            // the cutscene.
            ActionManager.OnQueueFinished += OnCompleteCutscene;
            // Set immediately so later UpdateEvent calls don't start the cutscene again.
            CutsceneViewed = true;
        }

        private void OnCompleteCutscene()
        {
            // Opens the event popup and detaches this handler only when autoOpenStartPopup is set.
            if(autoOpenStartPopup)
            {
                EventItem.ShowPopup();
                ActionManager.OnQueueFinished -= OnCompleteCutscene;
            }
        }

        public virtual void UseReward()
        {
            // GetReward must run before the lock is cleared, since neededLevel depends on
            // m_LockChest.
            var products = GetReward();
            for (int i = 0; i < products.Count; i++)
            {
                var product = products[i];
                product.Use();
                product.Track(ReceiveTag.ChestReward);
            }
            // Resetting these starts a new cycle: a fresh weighted pick, and the cutscene plays
            // again at the next lock.
            m_RewardIndexes = null;
            CutsceneViewed = false;
            m_LockChest = false;
        }
    }

    public class ChestsConstants
    {
        public const string CHEST_LABEL = "ChestEvent.ProgressBar";
    }
}
