using DG.Tweening;
using Products;
using UnityEngine;

/// <summary>
/// Flights of rewards to the main screen: FlyToPoint moves an object along a curved path between
/// two objects, and GetItemOnGameUI* find where a reward lands on the main screen (its currency
/// or booster item, found by anchor id, otherwise the main screen's default anchor).
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// Moves the object from "from" to "to" (world positions) over the duration, through a point
	/// raised between them.
	/// </summary>
	public static Tween FlyToPoint(this GameObject flyer, GameObject from, GameObject to, float duration, PathType pathType, PathMode pathMode = PathMode.Full3D)
	{
		Vector3 start = from != null ? from.transform.position : flyer.transform.position;
		Vector3 end = to != null ? to.transform.position : start;
		Vector3 middle = (start + end) * 0.5f + Vector3.up * Vector3.Distance(start, end) * 0.25f;
		flyer.transform.position = start;
		return flyer.transform.DOPath(new[] { middle, end }, duration, pathType, pathMode);
	}

	/// <summary>
	/// The main screen's default landing point.
	/// </summary>
	public static GameObject GetItemOnGameUI()
	{
		if (!MonoSingleton<UIMainController>.HasInstance)
		{
			return null;
		}
		UIMainController controller = MonoSingleton<UIMainController>.Instance;
		UIGameWindow gameWindow = controller.HasWindow(UIConstants.WINDOW_GAME_UI) ? controller.GetWindow<UIGameWindow>(UIConstants.WINDOW_GAME_UI) : null;
		if (gameWindow != null && gameWindow.anchorDefaultButton != null)
		{
			return gameWindow.anchorDefaultButton.gameObject;
		}
		return controller.gameObject;
	}

	public static GameObject GetItemOnGameUI(this SoftCurrencyType type)
	{
		return GetAnchorOrDefault(type.ToString());
	}

	public static GameObject GetItemOnGameUI(this BoosterType type)
	{
		return GetAnchorOrDefault(type.ToString());
	}

	public static GameObject GetItemOnGameUIByProductSource(this ProductSource source)
	{
		CurrencySource currency = source as CurrencySource;
		if (currency != null)
		{
			return currency.CurrencyType.GetItemOnGameUI();
		}
		BoosterSource booster = source as BoosterSource;
		if (booster != null)
		{
			return booster.BoosterType.GetItemOnGameUI();
		}
		return GetItemOnGameUI();
	}

	private static GameObject GetAnchorOrDefault(string anchorId)
	{
		if (MonoSingleton<UIMainController>.HasInstance)
		{
			IAnchor anchor = MonoSingleton<UIMainController>.Instance.anchorController.GetAnchor(anchorId);
			if (anchor != null && anchor.Position != null)
			{
				return anchor.Position.gameObject;
			}
		}
		return GetItemOnGameUI();
	}
}
