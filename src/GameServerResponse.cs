/*
 * Generic reply envelope whose data field holds a payload of type T; the non-generic form uses a
 * string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameServerResponse<T> : BaseServerResponse
{
	public T data;
}

[Serializable]
public class GameServerResponse : GameServerResponse<string>
{
}
