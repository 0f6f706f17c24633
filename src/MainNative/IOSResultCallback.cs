/*
 * Single-use receiver for a native iOS dialog result. Create spawns a named object that survives
 * scene loads and holds the callback. OnDialogCallback parses the button index, calls the callback
 * and destroys the object.
 */
using System;
using UnityEngine;

namespace MainNative
{
	public class IOSResultCallback : MonoBehaviour
	{
		public static void Create(Action<int> onGetResult)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = "IOSResultCallback";
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			IOSResultCallback ioSresultCallback = gameObject.AddComponent<IOSResultCallback>();
			ioSresultCallback.onGetResult = onGetResult;
		}

		public void OnDialogCallback(string buttonIndex)
		{
			if (this.onGetResult != null)
			{
				this.onGetResult(Convert.ToInt16(buttonIndex));
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private Action<int> onGetResult;
	}
}
