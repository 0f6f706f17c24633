using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A progress bar whose checkpoints are evenly spaced although the values between them differ:
/// values (thresholds, ascending) gives the value at each checkpoint, and a value is drawn at its
/// place between the two checkpoints around it. Checkpoints already reached are handed to
/// DisableCheckPoints.
/// </summary>
public class UIProgressBarWithCustomIntervals : UIProgressBar
{
	public List<Transform> checkPoints = new List<Transform>();

	public List<int> values = new List<int>();

	private const int Resolution = 1000;

	public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
	{
		if (values.Count == 0)
		{
			base.SetData(maxValue, needValue, oldValue, needAnimation, isFull);
			return;
		}
		base.SetData(Resolution, ToBarValue(needValue), ToBarValue(oldValue), needAnimation, isFull);
		int reached = values.FindLastIndex(x => needValue >= x);
		if (reached >= 0)
		{
			DisableCheckPoints(Mathf.Min(reached, checkPoints.Count - 1));
		}
	}

	/// <summary>
	/// Hides the checkpoints up to index value.
	/// </summary>
	public virtual void DisableCheckPoints(int value)
	{
		for (int i = 0; i <= value && i < checkPoints.Count; i++)
		{
			checkPoints[i].gameObject.SetActive(false);
		}
	}

	private int ToBarValue(int value)
	{
		int count = values.Count;
		int previous = 0;
		for (int i = 0; i < count; i++)
		{
			if (value <= values[i])
			{
				float part = values[i] == previous ? 1f : (float)(value - previous) / (values[i] - previous);
				return Mathf.RoundToInt((i + Mathf.Clamp01(part)) * Resolution / count);
			}
			previous = values[i];
		}
		return Resolution;
	}
}
