/*
 * The in-world object for one business item. It links to its item and zone, keeps a display state,
 * and shows one skin chosen by the item's level. BuildManager creates it from a prefab and moves
 * it between zones through SetBuildZone and ClearBuildZone.
 */
using UnityEngine;

namespace Business
{
	public class BusinessBuilding : MonoBehaviour
	{
		public BuildZone buildZone;
		public BusinessItem item;
		public State state;
		public BusinessBuildingSkin[] buildingSkins;
		public Transform buildingObject;
		public Vector3 incomeBtnOffset;

		public enum State
		{
			Disable = 0,
			Transperent = 1,
			Visible = 2,
		}

		private void Start()
		{
			// SetBuildZone moves this transform, so it is set to the building's own transform on
			// Start.
			buildingObject = this.transform;
		}

		public void Disable()
		{
			// Only hides the skins; UpdateSkin shows one again on the next SetTransperent or
			// SetVisible.
			state = State.Disable;
			foreach (var skin in buildingSkins)
				skin.gameObject.SetActive(false);
		}

		public void SetTransperent()
		{
			state = State.Transperent;
			UpdateSkin();
		}

		public void SetVisible()
		{
			state = State.Visible;
			UpdateSkin();
		}

		public void UpdateSkin()
		{
            foreach (var skin in buildingSkins)
            {
                skin.gameObject.SetActive(false);
                skin.SetReady(false);
            }

            // Levels beyond the last skin use the last one. Example: with three skins and level 5,
            // skin 2 is shown.
            if (item.CurrentLevel >= buildingSkins.Length)
			{
				buildingSkins[buildingSkins.Length - 1].gameObject.SetActive(true);
                buildingSkins[buildingSkins.Length - 1].SetReady(item.Ready());
                buildingSkins[buildingSkins.Length - 1].GetComponent<BusinessBuildingSkin>().ChangeState(state);
            }
			else
			{
                buildingSkins[item.CurrentLevel].gameObject.SetActive(true);
				buildingSkins[item.CurrentLevel].SetReady(item.Ready());
                buildingSkins[item.CurrentLevel].GetComponent<BusinessBuildingSkin>().ChangeState(state);
            }
		}

        public void SetBuildZone(BuildZone bz)
		{
			// The old zone is freed first, turning green if build mode is on, so the building
			// never holds two zones.
			ClearBuildZone();
			buildZone = bz;
			buildZone.SetDefault();
			buildZone.empty = false;
			buildingObject.position = bz.transform.position;
			// The zone id is stored on the item so LoadBuildings can place it again later.
			item.BuildZoneID = bz.id;
		}

		public void ClearBuildZone()
		{
			if (buildZone != null)
			{
				buildZone.empty = true;
				if (MonoSingleton<GameController>.Instance.BuildManager.buildMode)
				{
					buildZone.SetGreen();
				}
				buildZone = null;
			}
		}

		private void OnDestroy()
		{
			item.activeCloud = false;
		}
	}
}
