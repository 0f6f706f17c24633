/// <summary>
/// On disable, unloads the texture behind the SpriteRenderer's sprite, and does nothing when the
/// renderer or its sprite is missing.
/// </summary>
public class UnloadSRTextureOnDisable : UnityEngine.MonoBehaviour
{
    public UnityEngine.SpriteRenderer image;

    private void OnDisable()
    {
        if (image != null && image.sprite != null)
            UnityEngine.Resources.UnloadAsset(image.sprite.texture);
    }
}
