/// <summary>
/// Hides check points from index zero through value inclusive, so value 2 hides three.
/// </summary>
public class UIIndependenceDay2019ProgressBar : UIProgressBarWithCustomIntervals {

	public override void DisableCheckPoints(int value)
	{
		for (int i = 0; i <= value; i++)
		{
			checkPoints[i].gameObject.SetActive(false);
		}
	}
}
