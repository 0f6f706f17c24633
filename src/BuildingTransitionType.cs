/// <summary>
/// How a building changes to another skin. The value n stands for bit 1 &lt;&lt; n of
/// BuildingSkinComponent.BuildingTransitionAnimationType (see BuildingSkinComponent.HasFlag):
/// None, Progress, FreeCustomization, MakeCustomizable; going back to the default skin is the
/// change out of customization (FromCustomize).
/// </summary>
public enum BuildingTransitionType
{
    None = 0,
    Progress = 1,
    FreeCustomization = 2,
    MakeCustomizable = 3,
    ToDefault = 4
}
