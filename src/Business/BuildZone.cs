/*
 * Marks a spot where a business building can stand and shows its state with a coloured mesh.
 * BuildManager reads id, type and empty to choose candidate zones, and BusinessBuilding sets empty
 * when it takes or leaves the zone. SetGreen and SetRed show the mesh with a tint, while
 * SetDefault hides it.
 */
using UnityEngine;

namespace Business
{
	[SelectionBase]
	public class BuildZone : MonoBehaviour
	{
		public int                      id;
		public BusinessItem.BuildType   type;
		public GeneratedMesh            mesh;
		/// <summary>
		/// Not serialized, so every zone starts free on load; BusinessBuilding.SetBuildZone and
		/// ClearBuildZone change it.
		/// </summary>
		[System.NonSerialized]public bool empty = true;
		public Vector3                  pos;

        private Color32                 whiteMesh = new Color32(90, 90, 90, 90);
        private Color32                 greenMesh = new Color32(0, 90, 0, 100);
        private Color32                 redMesh   = new Color32(100, 0, 0, 120);

		private void Start()
		{
			// The position is cached for BuildManager's camera move.
			pos = this.transform.position;
			SetDefault();
		    // Registration waits for game ready, since the manager is fetched through
		    // GameController.
		    GameController.OnGameReady += Init;
        }

		private void Init()
		{
            BuildManager buildManager = MonoSingleton<GameController>.Instance.BuildManager;
            if (!buildManager.zones.Contains(this))
                    buildManager.zones.Add(this);
        }

        [ContextMenu("SetGreen")]
		public void SetGreen()
		{
			mesh.gameObject.SetActive(true);
            mesh.color = greenMesh;
		}

        [ContextMenu("SetRed")]
		public void SetRed()
		{
			mesh.gameObject.SetActive(true);
            mesh.color = redMesh;
		}

		[ContextMenu("SetDefault")]
		public void SetDefault()
		{
            // The default state hides the mesh; the white colour only shows through SetWhite.
            mesh.color = whiteMesh;
            mesh.gameObject.SetActive(false);
		}

        [ContextMenu("SetWhite")] //For tweaking
        public void SetWhite()
        {
            mesh.gameObject.SetActive(true);
            mesh.color = whiteMesh;
        }
    }
}
