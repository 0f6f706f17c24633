/*
 * Plays a fly animation showing the amount gained each time its currency type increases, from
 * Start until the object is destroyed. For example, a textFormat of "+{0}" and a change from 5 to
 * 12 sends "+7".
 */
using Assets.Scripts.Core;
using UnityEngine;

public class UICurrencyFlyItem : MonoBehaviour
{
	public SoftCurrencyType type;

	public FlyAnimationWithTextData flyAnimation;

	public string textFormat;

	private void Start()
	{
		MonoSingleton<GameController>.Instance.OnCurrencyChanged += OnCurrencyChanged;
	}

	private void OnCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> value)
	{
		// Decreases and changes to other currency types are ignored.
		if (type == this.type && value.New > value.Old)
		{
			string arg = string.Format(textFormat, value.New - value.Old);
			flyAnimation.Send(arg);
		}
	}

	private void OnDestroy()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.OnCurrencyChanged -= OnCurrencyChanged;
		}
	}
}
