/*
 * A state element that also prints a number, tinted with the color at the state's index.
 */
using UnityEngine;

public class UIEventStateElement : UIStateElement
{
	[Header("Event")]
	public TMPro.TMP_Text		numberText;
	public Color[]				textColors;

	public virtual void SetState(int state, int number)
	{
		if (numberText)
		{
			numberText.text = number.ToString();
			// The color changes only when textColors has an entry for state; otherwise the
			// previous color stays.
			if(textColors != null && state < textColors.Length)
				numberText.color = textColors[state];
        }

        SetState(state);
    }

	public override void SetState(int state)
	{
		base.SetState(state);
	}
}
