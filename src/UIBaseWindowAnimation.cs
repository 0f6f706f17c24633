using UnityEngine;

/// <summary>
/// Show/hide animation of a window or bubble. The window starts it and waits while
/// IsAnimationPlaying is true before it reports the window opened or closed.
/// </summary>
public abstract class UIBaseWindowAnimation : MonoBehaviour
{
    public AudioClipType openSound = AudioClipType.DefaultWindowOpen;

    public AudioClipType closeSound = AudioClipType.DefaultWindowClose;

    public abstract bool IsAnimationPlaying();

    public abstract void PlayOpenAnimation();

    public abstract void PlayCloseAnimation();

    public abstract void UpdateAnimation();

    public abstract void HideImmediately();

    public abstract void ShowImmediately();

    public abstract void StopAnimation();

    public abstract void SetDelay(float delay);

    protected void PlayOpenAudio()
    {
        PlaySound(openSound);
    }

    protected void PlayCloseAudio()
    {
        PlaySound(closeSound);
    }

    private void PlaySound(AudioClipType clipType)
    {
        if (clipType != AudioClipType.None && MonoSingleton<AudioManager>.HasInstance)
        {
            MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(clipType);
        }
    }
}
