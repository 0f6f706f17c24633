/*
 * Unity component holding the image, title and counter text of one level task.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3TaskElement : MonoBehaviour
{
    public Image TaskImage;
    public TMP_Text TaskTitle;
    public TMP_Text TaskCounter;

    public void SetTask(string imageName, string title)
    {
    }
}
