/*
 * Save reply envelope carrying the stored SaveUserData state, date and ts strings, and several
 * boolean flags.
 */
using System;
using SimpleJSON;
using Assets.Scripts.Server;

[Serializable]
public class SaveResponse : BaseServerResponse
{
	public SaveResponceData data;

	[Serializable]
	public class SaveResponceData
	{
		public SaveUserData state;
		public string date;
		public string ts;
		public bool debug;
		public bool qa;
		public bool uls;
		public bool uss;
	}
}
