/*
 * Window for placing a business building. While BuildManager is in build mode, mouse clicks
 * raycast into the scene to pick a BuildZone, and the move buttons cycle through the zones that
 * fit the building being placed. Picking a valid zone enables the confirm and cancel buttons and
 * gives the zone to the building. Confirm, Cancel and Remove restore the HUD before calling the
 * manager. OpenWindow must run first, because it caches buildManager, which Update uses, and
 * builds the zone list.
 */
using static App;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace Business
{
    public class UIBuildPanel : UIBaseWindow
    {

        public Transform buildPanelRoot;
        public Button confirmBtn;
        public Button cancelBtn;
        public Button removeBtn;

        public GameObject moveButtons;

        /// <summary>
        /// Set only in OpenWindow; Update dereferences it every frame.
        /// </summary>
        private BuildManager buildManager;
        /// <summary>
        /// Position in m_zonesOfType of the zone reached by Next/Previous.
        /// </summary>
        private int currentIndex;

        private List<BuildZone> m_zonesOfType = new List<BuildZone>();

        void Update()
        {
            if (buildManager.buildMode)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        // GetComponentInParent resolves hits on child colliders to their zone; a
                        // hit on anything else gives null, which SelectZone ignores.
                        BuildZone zone = hit.collider.GetComponentInParent<BuildZone>();
                        SelectZone(zone);
                    }
                }
            }
        }

        public void Confirm()
        {
            ShowHUD();
            buildManager.ConfirmBuild();
        }

        public void Cancel()
        {
            ShowHUD();
            buildManager.Cancel();
            // After a cancel, the quest journal is reopened.
            MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
        }

        public void Remove()
        {
            ShowHUD();
            buildManager.Remove();
        }

        public void ShowHUD()
        {
            if (MonoSingleton<UIMainController>.Instance.HasWindow("GameUI"))
            {
                UIGameWindow uIGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
                if (uIGameWindow != null)
                    uIGameWindow.ShowHUD();
            }
        }

        public void ConfirmSetInteractable(bool i)
        {
            confirmBtn.interactable = i;
        }
        public void ConfirmSetActive(bool i)
        {
            confirmBtn.gameObject.SetActive(i);
        }

        public void CancelSetInteractable(bool i)
        {
            cancelBtn.interactable = i;
        }
        public void CancelSetActive(bool i)
        {
            cancelBtn.gameObject.SetActive(i);
        }

        public void RemoveSetInteractable(bool i)
        {
            removeBtn.interactable = i;
        }
        public void RemoveSetActive(bool i)
        {
            removeBtn.gameObject.SetActive(i);
        }

        public void NextZone()
        {
            // Wraps forward: with 3 zones, index 2 goes to 0.
            currentIndex++;
            if (currentIndex >= m_zonesOfType.Count)
                currentIndex = 0;
            SelectZone(m_zonesOfType[currentIndex], true);
        }

        public void PreviousZone()
        {
            // Wraps backward: with 3 zones, index 0 goes to 2.
            currentIndex--;
            if (currentIndex < 0)
                currentIndex = m_zonesOfType.Count - 1;
            SelectZone(m_zonesOfType[currentIndex], true);
        }

        private void SelectZone(BuildZone zone, bool moveCamera = false)
        {
            // Only empty zones whose type matches the building's buildType are accepted; any other
            // zone leaves the panel and the building unchanged.
            if (zone != null)
                if (zone.empty && zone.type == buildManager.businessBuilding.item.buildType)
                {
                    ConfirmSetInteractable(true);
                    CancelSetInteractable(true);
                    ConfirmSetActive(true);
                    buildManager.businessBuilding.SetTransperent();
                    buildManager.businessBuilding.SetBuildZone(zone);
                    // The camera target is read from m_zonesOfType[currentIndex], which matches
                    // zone only when called from Next/Previous; that is why clicks pass false.
                    if (moveCamera)
                        CameraController.Instance.MoveCameraByTargetPosition(m_zonesOfType[currentIndex].pos, CameraController.Instance.defaultLerpValue,
CameraController.CommandPriority.Default);
                }
        }

        private void MoveButtonsInit()
        {
            m_zonesOfType.Clear();
            // Candidates are zones of the building's buildType that are empty or already recorded
            // as this item's BuildZoneID.
            m_zonesOfType = buildManager.zones.FindAll(x => x.type == buildManager.businessBuilding.item.buildType && (x.empty || buildManager.businessBuilding.item.BuildZoneID == x.id));

            BuildZone currentZone = buildManager.businessBuilding.buildZone;
            // The building's current zone is added if the filter missed it, so cycling can return
            // to it.
            if (currentZone)
                if (!m_zonesOfType.Contains(currentZone))
                    m_zonesOfType.Add(currentZone);

            // With zero or one candidate the move buttons are hidden, so Next/Previous never run
            // on an empty list.
            if (m_zonesOfType.Count > 1)
            {
                // Sorting by id keeps the cycling order stable. FindIndex gives -1 when no
                // candidate has the item's BuildZoneID; NextZone then moves to index 0.
                m_zonesOfType = m_zonesOfType.OrderBy(x => x.id).ToList();

                int currentId = buildManager.businessBuilding.item.BuildZoneID;
                currentIndex = m_zonesOfType.FindIndex(x => x.id == currentId);

                moveButtons.SetActive(true);
            }
            else
            {
                moveButtons.SetActive(false);
            }
        }

        public override void OpenWindow()
        {
            // Setup runs only from a fully closed state, so repeated open calls don't rebuild the
            // zone list.
            if (IsWindowCompletelyClosed())
            {
                buildManager = GameController.Instance.BuildManager;
                base.OpenWindow();
                MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements();
                MoveButtonsInit();
                // The camera centres on the building's zone only if it already has one.
                if (buildManager.businessBuilding.buildZone)
                    CameraController.Instance.MoveCameraByTargetPosition(buildManager.businessBuilding.buildZone.pos, CameraController.Instance.defaultLerpValue,
                        CameraController.CommandPriority.Default);
            }
        }

        public override void TryCloseWindowByEscapeButton()
        {
            // Escape behaves exactly like the cancel button.
            Cancel();
        }
    }
}
