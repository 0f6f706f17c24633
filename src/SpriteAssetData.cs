/*
 * Holds an atlas texture and the sprites cut from it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Location/SpriteAssetData")]
public class SpriteAssetData : ScriptableObject
{
    public Texture atlass;

    [SerializeField]
	protected List<Sprite> m_Sprites = new List<Sprite>();

	/// <summary>
	/// Linear search by sprite name; returns the first match, or null when none matches.
	/// </summary>
	public Sprite GetSprite(string name)
    {
        try
        {
            return m_Sprites.Find(x => x.name == name);
        }
        catch(System.Exception ex)
        {
            throw ex;
        }
    }

    public void AddSprite(Sprite sprite)
    {
        m_Sprites.Add(sprite);
    }
}
