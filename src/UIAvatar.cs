/*
 * View for one avatar entry. UpdateView records the item id and asks the avatar database to fill
 * the image, passing the Facebook user id when logged in. A locked item is either hidden or drawn
 * with the disabled material, and the Facebook marker is shown only for Facebook avatars.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAvatar : MonoBehaviour
{
	private static readonly string IMG_URL = "https://graph.facebook.com/{0}/picture?height=256&width=256";

	private static readonly Vector2 pivot = new Vector2(0.5f, 0.5f);

	public Image image;

	public GameObject avatarSelection;

	[SerializeField]
	private GameObject _fbIcon;

	[SerializeField]
	private Material _disabledMaterial;

	public int Id { get; set; }

	public void UpdateView(AvatarItem item)
	{
		this.Id = item.id;
		string userId = null;
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			userId = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
		}
		// The image is passed by ref so the database can fill it and register a pending download
		// against it.
		MonoSingleton<GameController>.Instance.GameSettings.avatarsSettings.UpdateAvatar(item.id, userId, ref this.image);
		if (!item.IsAvailable())
		{
			if (item.isHide)
			{
				this.image.gameObject.SetActive(false);
			}
			else
			{
				this.image.material = this._disabledMaterial;
			}
		}
		else
		{
			this.image.gameObject.SetActive(true);
			this.image.material = null;
		}
		this._fbIcon.SetActive(item.isFb);
	}
}
