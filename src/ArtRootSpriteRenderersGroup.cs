using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; both callbacks do nothing.
/// </summary>
public class ArtRootSpriteRenderersGroup : MonoBehaviour 
{	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
