/*
 * Data for one fragment of a historical photo: its placement, size, rotation and unlock state,
 * plus a sprite loaded on demand.
 */
using UnityEngine;

public class PhotoFragment
{
    public string Id
    {
        get; set;
    }

    public string SpriteName
    {
        get; set;
    }

    public FragmentSize Size
    {
        get; set;
    }

    public int PointX
    {
        get; set;
    }

    public int PointY
    {
        get; set;
    }

    public bool Rotated
    {
        get; set;
    }

    public bool Unlocked
    {
        get; set;
    }

    public string HistoricalPhotoId
    {
        get; set;
    }

    public Sprite Sprite
    {
        get
        {            
            // Loaded on every get from the "commonresources" bundle under "HistoricalPhotos/" +
            // HistoricalPhotoId; for id "p1" the folder is "HistoricalPhotos/p1".
            return MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos/" + HistoricalPhotoId, SpriteName, "png");
        }
    }
}
