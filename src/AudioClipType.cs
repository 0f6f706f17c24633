/// <summary>
/// Default sounds that AudioManager.PlayDefaultUISound knows by type. SCENE_SOUND means the clip
/// is named separately (container and clip name) and played as a scene sound.
/// </summary>
public enum AudioClipType
{
    None,
    DefaultButton,
    DefaultClick,
    DefaultCloseButton,
    DefaultWindowClose,
    DefaultWindowOpen,
    DefaultPopupOpen,
    DefaultReward,
    DefaultSwitch,
    AppearObject,
    AppearRoads,
    ApprearPlants,
    SCENE_SOUND,
}
