/*
 * Groups several sprite sets and looks sprites up by name. It searches either across all sets or
 * inside the set whose atlas texture has a given name; both lookups log an error and return null
 * on a miss.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Location/SpriteAssetDataBase")]
public class SpriteAssetDataBase : ScriptableObject
{
    public SpriteAssetDataBase subSpriteAssetDataBase;
    public List<SpriteAssetData> spriteAssetDatas = new List<SpriteAssetData>();

    public Sprite FindSprite(string name)
    {
        // Sets are checked in list order, so when names repeat across sets the earlier set wins.
        foreach (var v in spriteAssetDatas)
        {
            Sprite sprite = v.GetSprite(name);
            if (sprite != null)
            {
                return sprite;
            }
        }
        Debug.LogErrorFormat("Cant find sprite {0}", name);
        return null;        
	}

	public Sprite FindSprite(string name, string atlasName)
	{
        SpriteAssetData data = spriteAssetDatas.Find(x => x.atlass.name == atlasName);
        if (data == null)
		{
            Debug.LogErrorFormat("Cant find sprite data base {0}", atlasName);
            return null;
        }

        Sprite sprite = data.GetSprite(name);
        if (sprite != null)
        {
            return sprite;
        }

        Debug.LogErrorFormat("Cant find sprite {0}", name);
        return null;
    }
}
