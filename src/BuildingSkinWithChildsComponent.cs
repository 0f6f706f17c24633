/*
 * Keeps a container active and forwards each show or hide, with its transition type, to the listed
 * skin components, which run their own transitions.
 */
using UnityEngine;

public class BuildingSkinWithChildsComponent : BuildingSkinComponent
{
    public bool onlyActivate;

    [Tooltip("Components type of BuildingSkinChildItem (BuildingSkinHideChildItem etc.)")]
    public BuildingSkinComponent[] buildingSkinChildItems;
    bool _value = false;

    public override void ForceSetSkin(bool value)
    {
        _value = value;
        base.ForceSetSkin(value);
    }

    public override void SetSkin(bool value, BuildingTransitionType type)
    {
        // SetSkin itself never calls OnComplete, so a hide leaves the container active. With
        // onlyActivate set, hides are ignored entirely.
        if (onlyActivate && !value)
            return;

        _value = value;
        gameObject.SetActive(true);
        for (int i = 0, j = buildingSkinChildItems.Length; i < j; i++)
        {
            buildingSkinChildItems[i].SetSkin(value, type);
        }
    }
    
	public override void OnComplete()
	{
        gameObject.SetActive(_value);
	}
}
