/*
 * Moves the mail list between the save and MailManager when an instance exists. Both directions
 * hand over the same list object rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MailData : BaseData
{
    public List<string> mails = new List<string>();

    public override void Update()
    {
        if (MonoSingleton<MailManager>.HasInstance)
        {
            mails = MonoSingleton<MailManager>.Instance.mails;
        }
    }

    public override void Apply()
    {
        if (MonoSingleton<MailManager>.HasInstance)
        {
            MonoSingleton<MailManager>.Instance.mails = mails;
        }
    }
}
