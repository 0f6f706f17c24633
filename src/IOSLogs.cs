/*
 * Hooks the static LogToiOS callback into Unity's log messages whenever this singleton instance
 * wakes.
 */
using UnityEngine;

public class IOSLogs : MonoSingleton<IOSLogs>
{
	private static Application.LogCallback logCallback;

	private void Awake()
	{
		if (logCallback == null)
		{
			logCallback = LogToiOS;
		}

		Application.logMessageReceived += logCallback;
	}

	public static void LogToiOS(string logString, string stackTrace, LogType type)
	{
	}
}
