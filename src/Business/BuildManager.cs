/*
 * Runs placement of business buildings on the map's build zones. LoadItemsList fills items from
 * Settings, and LoadBuildings puts each built item back into its zone. StartBuild, StartMove or
 * ForceBuild pick a building and a zone; the player then ends the step through ConfirmBuild,
 * Cancel or Remove. All of these share the businessBuilding field and the build panel, so a
 * finishing call acts on whatever building the last start call chose. OnInit must run before any
 * of them, because they call m_buildPanel directly and only the BuildPanel getter fills it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Business
{
    public class BuildManager : MonoSingleton<BuildManager>
    {
        private const string ZONES_FULL_TITLE = "ZonesFull.Title";
        private const string ZONES_FULL_BUTTON = "ZonesFull.Button";
        
        public bool                       available;
        public bool                       upgradeFUEWatched;
        /// <summary>
        /// True only while StartBuild shows several candidate zones.
        /// BusinessBuilding.ClearBuildZone and BusinessInteract read it to tint freed zones green
        /// and to ignore presses on buildings.
        /// </summary>
        public bool                       buildMode;
        /// <summary>
        /// The building being placed, moved or removed; ConfirmBuild, Cancel and Remove all act on
        /// it.
        /// </summary>
        public BusinessBuilding           businessBuilding;
        /// <summary>
        /// The zone a building held when StartMove began, so Cancel can put it back there.
        /// </summary>
        private BuildZone                 _lastBuildZone;
        public BusinessItem               currentBusinessItem;
        /// <summary>
        /// Filled from child objects in Init; each BuildZone also adds itself when the game is
        /// ready, guarded by Contains.
        /// </summary>
        public List<BuildZone>            zones = new List<BuildZone>();
        public List<BusinessItem>         items = new List<BusinessItem>();

        private BusinessSettings settings;
        public BusinessSettings Settings
        {
            get
            {
                if(settings == null)
                {
                    // Loaded once on first access and cached in the field.
                    settings = MonoSingleton<AssetBundlesLoader>.Instance.GetBusinessPackSettingsAsset(null, "BusinessSettings");
                }
                return settings;
            }
        }

        public event Action<BusinessItem> OnConfirmBuild;
        public event Action<BusinessItem> OnCancelBuild;
        
        protected override void Init()
        {
            base.Init();
            zones = GetComponentsInChildren<BuildZone>().ToList();
        }

        public void OnInit()
        {
            if(BuildPanel == null)
            {
                Debug.LogException(new NullReferenceException("Cant find build panel, maybe init in match3 scene, maybe not. Who knows, who cares."));
                return;
            }
            // Every panel button starts disabled until a build step enables it.
            m_buildPanel.CancelSetInteractable(false);
            m_buildPanel.ConfirmSetInteractable(false);
            m_buildPanel.RemoveSetInteractable(false);

            LoadItemsList();
        }

        public void LoadItemsList()
        {
            // Calling this again rebuilds the list, dropping any item objects made earlier.
            items.Clear();
            for(int i = 0; i < Settings.businessList.Count; ++i)
            {
                // The list holds what Clone returns, not the settings entries themselves, and each
                // result is initialised once.
                BusinessItem item = Settings.businessList[i].Clone();
                item.Init();
                items.Add(item);
            }
        }

        public void LoadBuildings()
        {
            if(items != null)
            {
                foreach(BusinessItem item in items)
                {
                    // Only built items get a building object; other states are skipped.
                    if(item.CurrentState == BusinessItem.State.Built)
                    {
                        BuildZone bz = FindBuildZoneByID(item.BuildZoneID);
                        // Zone id 0 marks a built item with no zone, so it is set back to
                        // AvailableFree and gets no building.
                        if(item.BuildZoneID == 0)
                        {
                            item.CurrentState = BusinessItem.State.AvailableFree;
                            continue;
                        }

                        businessBuilding = Instantiate(item.BusinessBuildingPrefab).GetComponent<BusinessBuilding>();
                        item.BusinessBuilding = businessBuilding;
                        businessBuilding.item = item;
                        // The saved zone id may no longer match any zone; in that case the
                        // building stays hidden and unplaced instead of being dropped.
                        if (bz != null)
                        {
                            businessBuilding.SetVisible();
                            businessBuilding.SetBuildZone(bz);
                        }
                        else
                        {
                            businessBuilding.Disable();
                            businessBuilding.ClearBuildZone();
                        }
                    }
                }
            }
        }

        public BusinessItem GetItemById(string id)
        {
            if(items != null)
            {
                foreach(BusinessItem item in items)
                {
                    if(item.id == id)
                        return item;
                }
            }
            return null;
        }

        public BuildZone FindBuildZoneByID(int id)
        {
            int index = zones.FindIndex(z => z.id == id);
            return index == -1 ? null : zones[index];
        }

        public void StartBuild(BusinessItem item)
        {
            // The building is created on first use and then reused, so moving an item never makes
            // a second copy.
            if (item.BusinessBuilding == null)
            {
                businessBuilding = Instantiate(item.BusinessBuildingPrefab).GetComponent<BusinessBuilding>();
                item.BusinessBuilding = businessBuilding;
                businessBuilding.item = item;

                businessBuilding.Disable();
            }
            else
            {
                businessBuilding = item.BusinessBuilding;
            }

            // Candidates are zones of the item's build type that are empty or already hold this
            // item. Example: zones A (same type, empty), B (same type, holding the item) and C
            // (other type, empty) give {A, B}, so the several-zones branch runs.
            List<BuildZone> specificZones = zones.FindAll((e) => e.type == item.buildType && (e.empty || item.BuildZoneID == e.id));

            BuildZone bz = FindBuildZoneByID(item.BuildZoneID);
            // No zone to use, so the player is told the zones are full and the started build is
            // undone.
            if (specificZones.Count == 0)
            {
                ShowZonesFullPopup();
                Cancel();
                return;
            }

            // The item's own zone is preferred; otherwise the first candidate is used.
            if(bz == null)
                bz = specificZones[0];

            CameraController cameraController = CameraController.Instance;
            cameraController.ZoomCamera(1.0f, false);
            cameraController.MoveCameraByTargetPosition(bz.pos, cameraController.defaultLerpValue, CameraController.CommandPriority.Default);

            // With one candidate there is nothing to choose, so the building goes straight there.
            if (specificZones.Count == 1)
            {
                item.BusinessBuilding.SetBuildZone(bz);
                // Bought or free items are confirmed at once; others wait for the player to
                // confirm the purchase in the panel.
                if (item.IsBought() || item.price == 0)
                {
                    ConfirmBuild();
                }
                else
                {
                    item.BusinessBuilding.SetVisible();
                    m_buildPanel.OpenWindow();
                    m_buildPanel.ConfirmSetInteractable(true);
                    m_buildPanel.CancelSetInteractable(true);
                }
            }
            else
            {
                item.BusinessBuilding.SetBuildZone(bz);
                // With several candidates the building shows as a half-transparent preview while
                // the player chooses.
                item.BusinessBuilding.SetTransperent();

                m_buildPanel.OpenWindow();
                m_buildPanel.ConfirmSetInteractable(true);
                m_buildPanel.CancelSetInteractable(true);
                m_buildPanel.RemoveSetInteractable(true);
                // Remove only makes sense for a building that already stands, so it is hidden for
                // new builds.
                if (item.CurrentState != BusinessItem.State.Built)
                {
                    m_buildPanel.RemoveSetActive(false);
                }

                buildMode = true;

                foreach (BuildZone z in zones)
                {
                    // Only empty zones are tinted, green when they fit the item's type; occupied
                    // zones keep their look.
                    if (z.empty)
                    {
                        if (z.type == item.buildType)
                        {
                            z.SetGreen();
                        }
                        else
                        {
                            z.SetDefault();
                        }
                    }
                }
            }
        }

        public void StartMove(BusinessItem item)
        {
            _lastBuildZone = item.BusinessBuilding.buildZone;

            List<BuildZone> specificZones = zones.FindAll((e) => e.type == item.buildType && (e.empty || item.BuildZoneID == e.id));
            // With at most one candidate, the building's own zone is the only place it can go, so
            // the move turns into a removal.
            if (specificZones.Count <= 1)
            {
                if (item.BusinessBuilding == null)
                {
                    businessBuilding = Instantiate(item.BusinessBuildingPrefab).GetComponent<BusinessBuilding>();
                    item.BusinessBuilding = businessBuilding;
                    businessBuilding.item = item;

                    businessBuilding.Disable();
                }
                else
                {
                    businessBuilding = item.BusinessBuilding;
                }

                Remove();
                return;
            }

            m_buildPanel.OpenWindow();
            // Moving shows Remove and hides Confirm before StartBuild sets up the candidate zones.
            m_buildPanel.ConfirmSetActive(false);
            m_buildPanel.RemoveSetActive(true);

            StartBuild(item);
        }

        public void ForceBuild(BusinessItem item, int zoneId)
        {
            if (item.BusinessBuilding == null)
            {
                businessBuilding = Instantiate(item.BusinessBuildingPrefab).GetComponent<BusinessBuilding>();
                item.BusinessBuilding = businessBuilding;
                businessBuilding.item = item;

                businessBuilding.Disable();
            }
            else
            {
                businessBuilding = item.BusinessBuilding;
            }

            BuildZone buildZone = FindBuildZoneByID(zoneId);
            // If the zone id is not found, the building keeps its current zone and is still
            // confirmed.
            if (buildZone)
            {
                // The first item recorded in that zone is removed so the forced item can take its
                // place.
                int itemIndex = items.FindIndex(x => x.BuildZoneID == zoneId);
                if (itemIndex >= 0)
                {
                    items[itemIndex].Remove();
                }
                
                item.BusinessBuilding.SetBuildZone(buildZone);
            }

            ConfirmBuild();
        }

        public void ForceBuild(string itemName, int zoneId)
        {
            BusinessItem item = GetItemById(itemName);
            // An unknown id is logged rather than thrown, so callers go on.
            if (item != null)
                ForceBuild(item, zoneId);
            else
                Debug.LogException(new Exception($"[WARNING] Can't find \"{itemName}\" BusinessItem"));
        }

        public void Cancel()
        {
            buildMode = false;

            m_buildPanel.CancelSetInteractable(false);
            m_buildPanel.ConfirmSetInteractable(false);
            m_buildPanel.RemoveSetInteractable(false);
            m_buildPanel.ConfirmSetActive(true);
            m_buildPanel.RemoveSetActive(false);
            m_buildPanel.CloseWindow();

            // The item is read before the building may be destroyed so the cancel event still
            // receives it.
            BusinessItem item = businessBuilding.item;
            foreach (BuildZone z in zones)
            {
                z.SetDefault();
            }

            // A built item was being moved, so it goes back to the zone saved by StartMove.
            if (businessBuilding.item.CurrentState == BusinessItem.State.Built)
            {
                businessBuilding.SetBuildZone(_lastBuildZone);
                businessBuilding.SetVisible();
            }
            else
            {
                // An unplaced preview frees its zone and is destroyed; the item's next build makes
                // a new one.
                businessBuilding.Disable();
                if (businessBuilding.buildZone != null)
                {
                    businessBuilding.buildZone.empty = true;
                }

                Destroy(businessBuilding.buildingObject.gameObject);
            }

            EventHelper.SafeCall(OnCancelBuild, item);
        }

        public void ConfirmBuild()
        {
            // The building is shown before Build runs on its item, and the panel is then reset to
            // its default layout: Confirm shown, Remove hidden, closed.
            businessBuilding.SetVisible();
            businessBuilding.item.Build();

            buildMode = false;
            m_buildPanel.CancelSetInteractable(false);
            m_buildPanel.ConfirmSetInteractable(false);
            m_buildPanel.RemoveSetInteractable(false);
            m_buildPanel.ConfirmSetActive(true);
            m_buildPanel.RemoveSetActive(false);
            m_buildPanel.CloseWindow();

            foreach (BuildZone z in zones)
            {
                z.SetDefault();
            }

            EventHelper.SafeCall(OnConfirmBuild, businessBuilding.item);
        }

        public void Remove()
        {
            buildMode = false;
            m_buildPanel.CancelSetInteractable(false);
            m_buildPanel.ConfirmSetInteractable(false);
            m_buildPanel.RemoveSetInteractable(false);
            m_buildPanel.ConfirmSetActive(true);
            m_buildPanel.RemoveSetActive(false);
            m_buildPanel.CloseWindow();

            foreach (BuildZone z in zones)
            {
                z.SetDefault();
            }

            // The zone is marked free, and the building object is kept but hidden, unlike in
            // Cancel.
            if (businessBuilding.buildZone != null)
            {
                businessBuilding.buildZone.empty = true;
            }

            businessBuilding.Disable();
            
            businessBuilding.item.Remove();
        }

        public void TryIncreaseCurrentBusinessItemProgress()
        {
            Match3Engine.Match3Type type = Match3Engine.LevelLoadController.Match3Type;
            string key = Match3Engine.LevelLoadController.LevelKey;
            // Does nothing when no item is current; otherwise the current match3 type and level
            // key are passed to its current upgrade's progress.
            if (currentBusinessItem != null)
            {
                currentBusinessItem.GetCurrentUpgradeItem().upgrade.TryIncreaseProgressByLevelComplete(type, key, null);
            }
        }
        
        #region Windows

        private UIBuildPanel            m_buildPanel;
        private UIBuildPanel BuildPanel
        {
            get
            {
                // Unity's object test is also false for a destroyed window, so the window is
                // fetched again by name in that case.
                if (!m_buildPanel)
                        m_buildPanel = MonoSingleton<UIMainController>.Instance.GetWindow<UIBuildPanel>("BuildWindow");
                return m_buildPanel;
            }
        }

        private UIQuestJournalWindow    m_journalWindow;
        private UIQuestJournalWindow JournalWindow
        {
            get
            {
                if (!m_journalWindow)
                    m_journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
                return m_journalWindow;
            }
        }

        private UIServicePopup m_servicePopup;
        private UIServicePopup ServicePopup
        {
            get
            {
                if (!m_servicePopup)
                    m_servicePopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIServicePopup>("ServicePopup");
                return m_servicePopup;
            }
        }

        public void ShowZonesFullPopup()
        {
            // Both texts come from the Business sheet, and the popup's callback opens the quest
            // journal.
            ServicePopup.OpenPopup((X) =>
            {
                JournalWindow.OpenWindow();
            },
            Language.Get(ZONES_FULL_TITLE, "Business"), 
            Language.Get(ZONES_FULL_BUTTON, "Business"), null, null);
        }

        #endregion
    }
}
