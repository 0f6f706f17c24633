/*
 * Registers itself with the main UI controller's anchor registry while enabled, offering an id and
 * a transform as a flight target. Both values are exposed only through the explicit IAnchor
 * implementation.
 */
using UnityEngine;

public class UIAnchor : MonoBehaviour, IAnchor
{
    [SerializeField]
    protected string m_Id;
    [SerializeField]
    protected Transform m_Transform;

    string IAnchor.Id { get => this.m_Id; set => this.m_Id = value; }
    Transform IAnchor.Position { get => this.m_Transform; set => this.m_Transform = value; }
    
    private void OnEnable()
    {
        if (UIMainController.HasInstance)
            UIMainController.Instance.anchorController.AddAnchor(this);
    }

    private void OnDisable()
    {
        if (UIMainController.HasInstance)
            UIMainController.Instance.anchorController.RemoveAnchor(this);
    }

    /// <summary>
    /// Removes, renames, then adds again, so the registry is handed the anchor under its new id.
    /// </summary>
    public void ReAddAnchor(string newId)
    {
        if (UIMainController.HasInstance)
            UIMainController.Instance.anchorController.RemoveAnchor(this);
        this.m_Id = newId;
        if (UIMainController.HasInstance)
            UIMainController.Instance.anchorController.AddAnchor(this);
    }
}
