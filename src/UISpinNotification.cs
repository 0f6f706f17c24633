/// <summary>
/// Marks the spin event item as opened from its icon before base selection handling runs.
/// </summary>
public class UISpinNotification : UIEventNotification
{
    private Spin.SpinEventItem _spinEventitem;

    public override void OnSelect()
    {
        _spinEventitem      = m_Item as Spin.SpinEventItem;
        _spinEventitem.openPopupType = Spin.SpinEventItem.OpenPopupByType.Icon;
        base.OnSelect();
    }
}
