/*
 * On each Fire1 press, casts a ray from the main camera through the mouse and, if it hits a
 * collider, places a copy of the loaded prefab at the hit point as a child of this object.
 */
using UnityEngine;

public class WaypointCreator : MonoBehaviour
{
    private GameObject waypointPrefab;

	// Use this for initialization
	void Start ()
	{
	    // Loaded once here; Update relies on it.
	    waypointPrefab = (GameObject) Resources.Load("Prefabs/Waypoint");
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (Input.GetButtonDown("Fire1"))
	    {
	        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
	        RaycastHit hitInfo;
	        if (Physics.Raycast(ray, out hitInfo))
	        {
	            GameObject go = Instantiate(waypointPrefab);
	            go.name = "Waypoint";
	            go.transform.position = hitInfo.point;
                go.transform.SetParent(transform);
            }
	    }

    }
}
