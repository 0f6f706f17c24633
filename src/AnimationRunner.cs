/*
 * Forwards play, stop and rewind calls to one legacy Animation component, so other objects or UI
 * events can drive it.
 */
using UnityEngine;

public class AnimationRunner : MonoBehaviour
{
    public Animation animation;
    
    public void Play()
    {
        animation.Play();
    }

    public void PlayByName(string name)
    {
        animation.Play(name);
    }

    public void Stop()
    {
        animation.Stop();
    }

    public void RewindAndStop()
    {
        animation.Rewind();
        InvokeHelper.Invoke(animation.Stop, new WaitForEndOfFrame());
    }

    public void ResetAnimation()
    {
        // Play, Rewind and Sample apply the first frame's pose at once, then disabling the
        // component keeps it from advancing.
        animation.Play();
        animation.Rewind();
        animation.Sample();
        animation.enabled = false;
    }
}
