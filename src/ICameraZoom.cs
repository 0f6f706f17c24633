/// <summary>
/// Zoom strategy that returns a zoom value from the current and target zoom.
/// </summary>
public interface ICameraZoom
{
    float Zoom(float currentZoom, float targetZoom);
}
