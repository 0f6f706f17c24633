using UnityEngine;
/// <summary>
/// Used to animate a change in the state of the building with audio
/// </summary>
public class BuildingAudioTransition : BuildingTransitionAnimation
{
	public AudioClipType clipType;
	public string customClipContainerName;
	public string customClipName;
	/// <summary>
	/// Does nothing without an AudioManager. SCENE_SOUND uses the custom container and clip names;
	/// every other type plays a default UI sound.
	/// </summary>
	public override void PlayAnimation()
	{
		if (!MonoSingleton<AudioManager>.HasInstance)
		{
			return;
		}
		if (this.clipType == AudioClipType.SCENE_SOUND)
		{
			MonoSingleton<AudioManager>.Instance.PlaySceneSound(this.customClipContainerName, this.customClipName);
		}
		else
		{
			MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(this.clipType);
		}
	}
}
