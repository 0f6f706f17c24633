/// <summary>
/// Unloads the RawImage's current texture with Resources.UnloadAsset whenever the component is
/// disabled.
/// </summary>
public class UnloadRawImageOnDisable : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.RawImage image;

    private void OnDisable()
    {
        UnityEngine.Resources.UnloadAsset(image.texture);
    }
}
