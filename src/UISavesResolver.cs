/*
 * Lets the player choose between the local save and the server save, and reports the outcome to
 * analytics. Each Select method wires the confirmation popup's select button to invoke
 * SelectCallBack (true for local, false for server) and close both windows, and hides the
 * comparison data while the confirmation is shown. OpenWindow records the local level and coins
 * before the choice, and CloseWindow reads them again afterwards, so the Unsync event carries both
 * the before and after values along with the depositor flag.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISavesResolver : UIPopupWindow
{
	[SerializeField] public TMP_Text currentLevelText;
	[SerializeField] public TMP_Text currentCoinsText;
	[SerializeField] public TMP_Text serverLevelText;
	[SerializeField] public TMP_Text serverCoinsText;
	[SerializeField] public TMP_Text currentTimeText;
	[SerializeField] public TMP_Text serverTimeText;

	[SerializeField] public GameObject data;

	private int levelIdOld;
	private int levelIdNew;
	private int currencyOld;
	private int currencyNew;
	private bool isDepositor;
	
	public Action<bool> SelectCallBack;

	public UIAskForSavesResolvePopup askForSavesResolvePopup;
	/// <summary>
	/// The shared select button holds only the current choice; each call also adds another close
	/// handler, which shows the comparison data again.
	/// </summary>
	public void SelectCurrentGame()
	{
		UnityAction selectAction = () =>
		{
			// SelectCallBack runs before either window closes, so the values that CloseWindow
			// reads reflect whatever state the callback left.
			SelectCallBack.Invoke(true);
			askForSavesResolvePopup.CloseWindow();
			CloseWindow();
		};
		askForSavesResolvePopup.selectButton.onClick.RemoveAllListeners();
		askForSavesResolvePopup.selectButton.onClick.AddListener(selectAction);
		askForSavesResolvePopup.ActivateSavePanelLocal(true, currentCoinsText.text, currentLevelText.text);
		askForSavesResolvePopup.OpenWindow();
		askForSavesResolvePopup.OnWindowClosed += () =>
		{
			data.SetActive(true);
		};
		data.SetActive(false);
	}
	
	/// <summary>
	/// Mirrors SelectCurrentGame, but passes false to SelectCallBack and shows the server coin and
	/// level texts in the confirmation.
	/// </summary>
	public void SelectServerSaves()
	{
		UnityAction selectAction = () =>
		{
			SelectCallBack.Invoke(false);
			askForSavesResolvePopup.CloseWindow();
			CloseWindow();
		};
		askForSavesResolvePopup.selectButton.onClick.RemoveAllListeners();
		askForSavesResolvePopup.selectButton.onClick.AddListener(selectAction);
		askForSavesResolvePopup.ActivateSavePanelServer(true, serverCoinsText.text, serverLevelText.text);
		askForSavesResolvePopup.OpenWindow();
		askForSavesResolvePopup.OnWindowClosed += () =>
		{
			data.SetActive(true);
		};
		data.SetActive(false);
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		// Any confirmation left open earlier is closed and data is shown again, so the window
		// starts on the comparison view.
		askForSavesResolvePopup.CloseWindow();
		data.SetActive(true);
		levelIdOld = GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData.Match3Level;
		currencyOld = GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData.SavedCoins;
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		// These are read after base.CloseWindow; if the callback applied the chosen save, they
		// differ from the values taken in OpenWindow.
		levelIdNew = GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData.Match3Level;
		currencyNew = GlobalStorageController.Instance.LocalStorage.GetLocalSaves().progressData.SavedCoins;
		isDepositor = GlobalStorageController.Instance.LocalStorage.GetLocalSaves().iapData.IAPHistory.IsDepositor();
		var data = new DTOUnsync()
		{
			levelIdNew = this.levelIdNew,
			levelIdOld = this.levelIdOld,
			coinsNew = this.currencyNew,
			coinsOld = this.currencyOld,
			isDepositor = this.isDepositor
		};
		MonoSingleton<AnalyticsController>.Instance.Call<IEnterHandler>(x =>
		{
			x.Unsync(data);
		});
	}
}
