/*
 * Scrolls a RawImage horizontally each frame by setting the UV x offset to elapsed time times
 * speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRawImage : MonoBehaviour
{
    public float speed;
    RawImage image;

    private void Start()
    {
        image = GetComponent<RawImage>();
    }

    void Update()
    {
        if (image != null)
        {
            image.uvRect = new Rect(Time.time * speed, image.uvRect.y, image.uvRect.width, image.uvRect.height);
        }
    }
}
