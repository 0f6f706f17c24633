/*
 * Page indicator dot whose image stays white while its alpha follows the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollRectPageDot : MonoBehaviour
{
    public Image background;
    public Image dot;
    public Button button;
    
    private Color color = Color.white;

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetValue(float value)
    {
        color.a = value;
        dot.color = color;
    }
}
