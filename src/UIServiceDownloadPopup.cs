/*
 * A service popup with a progress bar fed by a polled function. SetProgress shows the progress
 * block and stores the function, Update calls it every frame, and CloseWindow drops it so the
 * polling stops.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIServiceDownloadPopup : UIServicePopup
{
	public GameObject progress;
	public Slider progressSlider;
	public TMP_Text progressText;

	protected Func<float> GetProgressAction { get; set; }

	public void SetProgress(Func<float> getProgressAction)
	{
		progress.SetActive(true);
		GetProgressAction = getProgressAction;
	}

	public void UpdateText()
	{
		if (GetProgressAction == null)
			return;
		
		float progress = GetProgressAction();
		// Progress is read as a 0–1 fraction: 0.456 shows the truncated text "45" and sets the
		// slider to 0.456.
		var percent = (int) ( progress * 100f );
		progressText.text = percent.ToString();
		progressSlider.value = progress;
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		GetProgressAction = null;
	}

	public void Update()
	{
		UpdateText();
	}
}
