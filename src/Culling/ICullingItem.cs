namespace Culling
{
    /// <summary>
    /// Something the culling system shows and hides as its bounds enter and leave the camera view.
    /// </summary>
    public interface ICullingItem
    {
        void SetActive(bool value);
    }
}
