/*
 * Defines mail content as a ScriptableObject list of node objects, in three kinds: photo mail,
 * reward mail and text mail. Each kind stores the data its view needs and returns its own
 * serialized UI prefab. GetMail finds a mail by key through a dictionary built the first time it
 * is called. The group constants name the node group that each kind is registered under.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Mails
{
    public class MailNodeAttribute : System.Attribute
    {
        /// <summary>
        /// Group name taken from the constructor argument.
        /// </summary>
        public string groupName;

        public MailNodeAttribute(string name)
        {
            groupName = name;
        }

        #region Group

        /// <summary>
        /// These strings are used in the NodeGroup attributes on the three mail kinds below.
        /// </summary>
        public class GroupAttribute
        {
            public const string MAIL_WITH_PHOTO = "Photo mail";
            public const string MAIL_WITH_REWARDS = "Reward mail";
            public const string MAIL_WITH_TEXT = "Text mail";
        }

        #endregion
    }

    [CreateAssetMenu(menuName = "Mails/Mails")]
    public class Mails : ScriptableObject
    {
        public List<MailInfo> mails = new List<MailInfo>();

        /// <summary>
        /// Built on the first GetMail call and never rebuilt, so later changes to the mails list
        /// are not seen; a duplicate key makes Dictionary.Add throw during that build.
        /// </summary>
        private Dictionary<string, MailInfo> mailDictionary;

        /// <summary>
        /// Returns null when no mail has the given key.
        /// </summary>
        public MailInfo GetMail(string key)
        {
            if (mailDictionary == null)
            {
                mailDictionary = new Dictionary<string, MailInfo>();
                foreach (var item in mails)
                {
                    mailDictionary.Add(item.key, item);
                }
            }

            if (mailDictionary.ContainsKey(key))
            {
                return mailDictionary[key];
            }

            return null;
        }
    }

    public abstract class MailInfo : Node
    {
        public string key;
        public string senderIconPath;

        [AssetBundle("senderIconGUID")]
        public string senderIconBundle;

        /// <summary>
        /// Each subclass returns its serialized prefab, typed as the UI class that matches its
        /// data.
        /// </summary>
        public abstract UIMailObject GetPrefab();
    }

    [NodeGroup(MailNodeAttribute.GroupAttribute.MAIL_WITH_PHOTO)]
    public class MailWithPhoto : MailInfo
    {
        public string photoPath;

        [AssetBundle("photoGUID")]
        public string photoBundle;

        [SerializeField]
        private UIMailWithPhoto prefab;

        public override UIMailObject GetPrefab()
        {
            return prefab;
        }
    }

    [NodeGroup(MailNodeAttribute.GroupAttribute.MAIL_WITH_REWARDS)]
    public class MailWithRewards : MailInfo
    {
        public Products.ProductsPack giftsPack;

        [SerializeField]
        private UIMailWithRewards prefab;

        public override UIMailObject GetPrefab()
        {
            return prefab;
        }
    }

    [NodeGroup(MailNodeAttribute.GroupAttribute.MAIL_WITH_TEXT)]
    public class MailWithText : MailInfo
    {
        public string Text;

        [SerializeField]
        private UIMailWithText prefab;

        public override UIMailObject GetPrefab()
        {
            return prefab;
        }
    }
}
