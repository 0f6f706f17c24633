using UnityEngine;

public class IOSLogs : MonoSingleton<IOSLogs>
{
	private static Application.LogCallback fac;

	private void Awake()
	{
		// The delegate is cached in a static field, so the same handler instance is subscribed
		// every time Awake runs.
		if (fac == null)
		{
			fac = LogToiOS;
		}

		Application.logMessageReceived += fac;
	}

	public static void LogToiOS(string logString, string stackTrace, LogType type)
	{
	}
}
