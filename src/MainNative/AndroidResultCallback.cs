/*
 * Java proxy that forwards native dialog clicks to a C# callback: the first button reports 1 and
 * the second reports 0. A null callback is ignored.
 */
using System;
using UnityEngine;

namespace MainNative
{
	public class AndroidResultCallback : AndroidJavaProxy
	{
		public AndroidResultCallback(Action<int> onGetResult) : base("com.braredex.suncity.mainnative.IShowNativeWindowCallback")
		{
			this.onGetResult = onGetResult;
		}

		public void onFirstButtonClick()
		{
			if (this.onGetResult != null)
			{
				this.onGetResult(1);
			}
		}

		public void onSecondButtonClick()
		{
			if (this.onGetResult != null)
			{
				this.onGetResult(0);
			}
		}

		private Action<int> onGetResult;
	}
}
