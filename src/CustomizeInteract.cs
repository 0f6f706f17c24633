/*
 * Press handling for objects that are customized by a long press. While a press lasts, a pointer
 * delta above 10 ends customizing for that press. Holding past 0.25 s shows the press arrow and
 * plays a sound once, and holding past 1.15 s hides the arrow and calls StartCustomize. The
 * dragging flag stops further checks until OnBreakPress resets both flags and hides the arrow.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomizeInteract : InteractableObject3D
{
	public override void OnPress(PointerEventData eventData, float pressDuration)
	{
		if (!this.dragging)
		{
			// The movement check runs first, so a moving pointer never reaches the timed branches.
			// This branch also returns without calling the base OnPress.
			if (eventData.delta.magnitude > 10f)
			{
				UIGameWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
				window.iconsContainer.HidePressArrow(this);
				this.dragging = true;
				return;
			}
			else if (pressDuration > 1.15f)
			{
				UIGameWindow window2 = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
				window2.iconsContainer.HidePressArrow(this);
				this.dragging = true;
				this.StartCustomize();
			}
			else if (pressDuration > 0.25f)
			{
				UIGameWindow window3 = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
				window3.iconsContainer.ShowPressArrow(this);
				// isPress limits the sound to the first call past 0.25 s in each press.
				if (!this.isPress)
				{
					MonoSingleton<AudioManager>.Instance.PlayUISound("ui_press_to_customize");
				}
				this.isPress = true;
			}
		}
		base.OnPress(eventData, pressDuration);
	}

	public virtual void StartCustomize()
	{
	}

	public override void OnBreakPress(PointerEventData eventData)
	{
		this.dragging = false;
		this.isPress = false;
		base.OnBreakPress(eventData);
		UIGameWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
		window.iconsContainer.HidePressArrow(this);
	}

	public Transform arrowIconAttachPoint;

	private bool dragging;

	private bool isPress;
}
