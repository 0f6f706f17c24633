/*
 * Serializable team chat message kept in Unity-serialized private fields behind read-write
 * properties. CompareTo orders messages by time, so sorting a list puts the oldest first.
 */
using System;
using UnityEngine;

namespace Teams
{
[Serializable]
public class ChatMessageItem : IComparable<ChatMessageItem>
{
	[SerializeField]
	private int		id;						// id chat messages
	[SerializeField]
	private int		userId;
	[SerializeField]
	private string 	subject;
	[SerializeField]
	private string 	text;
	[SerializeField]
	private long 	time;					// time chat messages
	[SerializeField]
	private string 	fb;						// facebookid user
	

	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	
	public int UserId
	{
		get { return userId; }
		set { userId = value; }
	}
	
	public string Subject
	{
		get { return subject; }
		set { subject = value; }
	}
	
	public string Text
	{
		get { return text; }
		set { text = value; }
	}
	
	public long Time
	{
		get { return time; }
		set { time = value; }
	}
	
	/// <summary>
	/// Equal times compare as 0; otherwise ascending by time.
	/// </summary>
	public int CompareTo(ChatMessageItem other)
	{
		if (time == other.time)
			return 0;
		
		return time > other.time ? 1 : -1;
	}

	public string Fb
	{
		get { return fb; }
		set { fb = value; }
	}
}
}
