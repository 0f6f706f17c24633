/*
 * On disable, unloads the texture of the Image's sprite unless other code has set Disabled to
 * true.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnloadTextureOnDisable : MonoBehaviour
{
    public Image image;
    public bool Disabled { get; set; }
    
    private void OnDisable()
    {
        if(!Disabled)
            UnityEngine.Resources.UnloadAsset(image.sprite.texture);
    }
}
