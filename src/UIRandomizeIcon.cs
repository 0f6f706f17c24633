/*
 * At Start, sets the Image on this object to a randomly chosen entry of sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRandomizeIcon : MonoBehaviour
{
    public Sprite[] sprites;

    public void Start()
    {
        Image image = GetComponent<Image>();

        // The int overload excludes the upper bound, so any index from 0 to Length-1 can be
        // chosen.
        image.sprite = sprites[Random.Range(0, sprites.Length)];
    }
}
