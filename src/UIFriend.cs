/*
 * A selectable friend row. Setting its Friend writes the name and downloads the profile picture.
 * Until the picture is applied, the row stays dimmed and non-interactive with a wait icon, and
 * clicks do not toggle it. When the app regains focus and no sprite is shown, the download is
 * started again through InvokeHelper.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;

public class UIFriend : UIObject<Friend> 
{
    public Image iconImage;
    public TMP_Text nameTextElement;
    public GameObject iconCheckbox;
    public CanvasGroup canvasGroup;
    public GameObject waitIcon;
    [SerializeField] private Image _layout;
    [SerializeField] private Color _colorActive;
    [SerializeField] private Color _colorDeactivate;
    [SerializeField] private TMP_Text _text;
    [SerializeField] private Color _fontColorActive;
    [SerializeField] private Color _fontColorDeactive;

    /// <summary>
    /// Check sets this flag without touching the colors that OnButtonClick updates.
    /// </summary>
    public bool Active = true;

    /// <summary>
    /// Set at the start of each download and cleared only when a picture is applied. After a failed
    /// request the row stays dimmed and ignores clicks until a later download succeeds.
    /// </summary>
    public bool waitForImage { get; private set; }
    /// <summary>
    /// Holds the sprite from the last successful download. The sprite and its texture are destroyed
    /// before a new one replaces them.
    /// </summary>
    private Sprite _loadedSprite;
	protected override void OnOriginSet()
    {
        nameTextElement.text = Origin.UserInfo.Name;
        // Interaction is enabled first, then GetUserImage disables it again until the download
        // completes.
        SetInteractable(true);
        StartCoroutine(GetUserImage());
    }

    public void OnButtonClick()
    {
        if (!waitForImage)
        {
            Active = !Active;
            iconCheckbox.SetActive(Active);
            if (Active)
            {
                _layout.color = _colorActive;
                _text.color = _fontColorActive;
            }
            else
            {
                _layout.color = _colorDeactivate;
                _text.color = _fontColorDeactive;
            }
        }
    }
    
    public void Check (bool isChecked)
    {
        Active = isChecked;
        iconCheckbox.SetActive(isChecked);
    }

    IEnumerator GetUserImage()
    {
        waitForImage = true;
        SetInteractable(false);

        UnityWebRequest req = UnityWebRequest.Get(Origin.UserInfo.PictureUrl);
        yield return req.SendWebRequest();

        if (req.isNetworkError)
        {
            Debug.LogFormat("Error: {0}", req.error);
        }
        else
        {
            // An HTTP error status is logged and the row stays waiting, as on a network error.
            if (req.isHttpError || req.responseCode == 404 || req.responseCode == 403)
            {
                Debug.LogFormat("Error: {0}", req.responseCode);
                yield break;
            }
            // LoadImage resizes this 128x128 texture to the downloaded image's dimensions, so the
            // sprite rect below covers the real image size.
            Texture2D texture = new Texture2D(128, 128, TextureFormat.DXT1, false);
            texture.LoadImage(req.downloadHandler.data);
            if (_loadedSprite != null)
            {
                Destroy(_loadedSprite.texture);
                Destroy(_loadedSprite);
            }
            // A pivot of (0.5, 0.5) centers the sprite, and the rect spans the whole texture.
            _loadedSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            iconImage.sprite = _loadedSprite;
            waitForImage = false;
            SetInteractable(true);
        }
    }

    public void SetInteractable(bool value)
    {
        canvasGroup.interactable = value;
        // Non-interactive rows are drawn at half opacity with the wait icon showing.
        canvasGroup.alpha = value ? 1f : 0.5f;
        waitIcon.SetActive(!value);
    }

    private void OnApplicationFocus(bool focus)
    {
        // The check runs later through InvokeHelper, not inside the focus event. A row still
        // without a sprite stops any running download and starts over, but only while the
        // component is enabled.
        InvokeHelper.Invoke(() =>
        {
            if (focus && iconImage.sprite == null)
            {
                StopAllCoroutines();
                if(enabled)
                    StartCoroutine(GetUserImage());
            }
        }, 2);
    }
}
