/*
 * Keeps a singleton list of mail names and fires a callback through EventHelper.SafeCall after
 * each add and after each remove that finds the name.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Core;

public class MailManager : MonoSingleton<MailManager>
{
	public List<string> mails = new List<string>();
	public UnityAction OnAddMail = () => { };
	public UnityAction OnRemoveMail = () => { };

	public void AddMail(string mailName)
	{
		mails.Add(mailName);

		EventHelper.SafeCall(OnAddMail);
	}

	public void RemoveMail(string mailName)
	{
		// Duplicates are allowed by AddMail, and Remove drops only the first match, so a name
		// added twice needs two removals.
		if (mails.Contains(mailName))
		{
			mails.Remove(mailName);

			EventHelper.SafeCall(OnRemoveMail);
		}
	}

	protected override void Init()
	{
		base.Init();
	}
}
