/*
 * Reply envelope with an id, a test flag and DepositDTO records, whose one-letter fields match
 * JSON keys by name.
 */
using System;
using Assets.Scripts.Server;

public class ValidationResponse : BaseServerResponse
{
	public ValidationData data;

	[Serializable]
	public class ValidationData
	{
		public string id;
		public bool test;
		public DepositDTO[] deposits;

		[Serializable]
		public class DepositDTO
		{
			public long d;
			public string i;
			public string ii;
			public int g;
			public string c;
			public float v;
		}
	}
}
