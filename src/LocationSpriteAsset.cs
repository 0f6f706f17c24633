/*
 * Location asset that stores which sprite to show and how to draw it: atlas name, sprite path,
 * sorting order and flip flags. FillFieldsBySpriteRenderer captures those drawing settings from a
 * renderer, and FillSpriteRendererFields writes them back. PutObject writes them back after
 * assigning the loaded sprite.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class LocationSpriteAsset : BaseLocationAsset
{
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Keeps values that were saved under the earlier spriteAtlassName field.
    /// </summary>
    [FormerlySerializedAs("spriteAtlassName")]
    public string spriteAtlasName;

    public string spritePath;

    public int sortingOrder;

    public bool flipX;

    public bool flipY;

    public void FillFieldsBySpriteRenderer(SpriteRenderer sr)
    {
        sortingOrder = sr.sortingOrder;
        flipX = sr.flipX;
        flipY = sr.flipY;
    }

    public void FillSpriteRendererFields(SpriteRenderer sr)
    {
        sr.sortingOrder = sortingOrder;
        sr.flipX = flipX;
        sr.flipY = flipY;
    }

    public override string GetAssetName()
    {
        return spritePath;
    }

    public string GetAtlasName()
    {
        return spriteAtlasName;
    }

    public override bool NeedLoad()
    {
        return true;
    }

    public override void PutObject(UnityEngine.Object obj)
    {
        // A null or non-Sprite object fails the as-cast and is logged without changing the
        // renderer.
        var sprite = obj as Sprite;
        if (sprite == null)
        {
            Debug.LogError("sprite not found at path: " + spritePath, gameObject);
            return;
        }

        // Uses the assigned renderer, else one on this object, else adds a new one, so the sprite
        // always has a renderer to go to.
        if (spriteRenderer == null)
        {
            spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            if (spriteRenderer == null)
            {
                spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            }
        }

        spriteRenderer.sprite = sprite;
        FillSpriteRendererFields(spriteRenderer);
    }

    public override string GetFullPath()
    {
        return spritePath;
    }

    public override LoadAssetType GetLoadAssetType()
    {
        return LoadAssetType.Sprite;
    }

    public override void ClearObject()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = null;
        }
    }
}
