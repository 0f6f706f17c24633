/*
 * Shows a profile avatar by asking the game settings' avatar database to fill the Image.
 */
using UnityEngine.UI;
using UnityEngine;

public class AvatarView : MonoBehaviour
{
	private ProfileAvatarsDatabase _avatarsSettings;
	public Image avatar;
	public void UpdateAvatar(int aid, string fbid)
	{
		MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.UpdateAvatar(aid, fbid, ref avatar);
	}
}
