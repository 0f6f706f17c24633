/*
 * Drives a bar's fill level and the rainbow visuals attached to it. A setter passes the fill to an
 * Image, and toggles show or hide the rainbow with its backlight. Animation calls flash the
 * rainbow while the bar is full, or play a birth clip followed by an idle loop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Match3Engine;

public class EnergyBar : MonoBehaviour
{
    [SerializeField]
    private Image liquidImage;

    public RectTransform rainbow;
    public Animation rainbowAnimation;
    public SpriteRenderer rainbowBacklight;
    public Transform flyEnergyTarget;
    public ParticleSystem rainbowPS;

    private readonly string _filledParamName = "_Progress";


    /// <summary>
    /// The value goes straight into Image.fillAmount, which Unity clamps to the 0..1 range.
    /// </summary>
    public void SetFilled(float value)
    {
        liquidImage.fillAmount = value;
    }

    public Vector3 GetChipBornPos()
    {
        return rainbow.position;
    }

    public void PlayFilledAnim()
    {
        rainbowAnimation.Play("Flashing");
        rainbowPS.Play();
    }

    public void StopFilledAnim()
    {
        rainbowAnimation.Stop();
        rainbowPS.Stop();
    }

    /// <summary>
    /// This coroutine must be started with StartCoroutine. It waits until the Animation component
    /// reports that nothing is playing, so the idle clip starts only after "ChipBorn" ends.
    /// </summary>
    public IEnumerator PlayRefreshAnim()
    {
        rainbowAnimation.Play("ChipBorn");
        var wait = new WaitWhile(() => rainbowAnimation.isPlaying);
        yield return wait;
        rainbowAnimation.Play("RainbowOnBarIdle");
    }

    public void HideRainbow()
    {
        rainbow.gameObject.SetActive(false);
        rainbowBacklight.gameObject.SetActive(false);
    }

    public void ShowRainbow()
    {
        rainbow.gameObject.SetActive(true);
        rainbowBacklight.gameObject.SetActive(true);
    }
}
