/*
 * Builds mail definitions from an XML asset. MailSystem loads the "mails" asset when it is
 * constructed, walks every mail element, and hands each element's subtree to the Mail stored under
 * its name attribute. Mail reads its display keys from attributes, then turns each reward element
 * into a MailRewardBase subclass chosen by the element's type attribute, which parses its own
 * child elements. ReceiveAllRewards later applies each parsed reward through GameController. Parse
 * failures are logged and reported as a false return instead of being thrown.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Core;

public class Mail
{
    /// <summary>
    /// Only Id is set here; every other property stays null until ReadXml runs, so ReadXml must be
    /// called before ReceiveAllRewards.
    /// </summary>
    public Mail(string id)
    {
        Id = id;
    }

    public string Id { get; private set; }

    public string PrefabName { get; private set; }

    public string IconName { get; private set; }

    public string UISpriteName { get; private set; }

    public string TitleTextKey { get; private set; }

    public string MailTextKey { get; private set; }

    public string ButtonTextKey { get; private set; }

    public List<MailRewardBase> Rewards { get; private set; }

    /// <summary>
    /// Rewards are applied in the order their elements appeared in the XML.
    /// </summary>
    public void ReceiveAllRewards()
    {
        Rewards.ForEach(x => 
        { 
            x.ReceiveReward();
        });
    }

    /// <summary>
    /// Expects the reader to be on a mail element; an absent attribute leaves its property null.
    /// Rewards is replaced on every call, so re-reading a mail discards the rewards parsed earlier.
    /// </summary>
    public bool ReadXml(XmlReader reader)
    {
        reader.MoveToContent();

        PrefabName = reader.GetAttribute("prefabName");
        IconName = reader.GetAttribute("iconName");
        UISpriteName = reader.GetAttribute("uiSprite");
        TitleTextKey = reader.GetAttribute("titleTextKey");
        MailTextKey = reader.GetAttribute("mailTextKey");
        ButtonTextKey = reader.GetAttribute("buttonTextKey");
        Rewards = new List<MailRewardBase>();

        try
        {
            reader.MoveToContent();
            // ReadToFollowing scans forward in document order, so it finds reward elements at any
            // depth inside this mail's subtree.
            while (reader.ReadToFollowing("reward"))
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The subtree reader is handed to the reward parser, while the type attribute
                    // is still read from the outer reader, which remains on the reward element.
                    var subtree = reader.ReadSubtree();
                    var type = reader.GetAttribute("type");
                    MailRewardBase reward = null;
                    switch (type)
                    {
                        case "coins":
                            reward = new CoinsMailReward();
                            break;

                        case "booster":
                            reward = new BoosterMailReward();
                            break;

                        // Unknown types are logged and skipped, and a reward whose own ReadXml
                        // returns false is also left out of the list.
                        default:
                            Debug.LogFormat("Unknown action type: {0}", type);
                            break;
                    }

                    if (reward != null && reward.ReadXml(subtree))
                    {
                        Rewards.Add(reward);
                    }
                }
            }

            // True even when some rewards were skipped; after an exception the method returns
            // false, and Rewards keeps whatever was added before the failure.
            return true;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }

        return false;
    }
}

public class BoosterMailReward : MailRewardBase
{
    public int Amount { get; private set; }

    public BoosterType Type { get; private set; }

    public override void ReceiveReward()
    {
        GameController.Instance.AddBooster(Type, Amount);
    }

    public override string GetUIPrefabName()
    {
        // The UI prefab name is the enum member's name.
        return Type.ToString();
    }

    public override string GetUIText()
    {
        // An amount of 1 shows no label, so Amount 1 gives "" and Amount 3 gives "3".
        return Amount > 1 ? Amount.ToString() : string.Empty;
    }

    /// <summary>
    /// Reads child elements such as amount and type, taking the text node that follows each start
    /// tag as its value; for example, an amount element containing 3 sets Amount to 3. Unrecognised
    /// element names are ignored. A non-numeric amount or an unknown enum name throws; the error is
    /// logged with the last key and value, and false is returned with earlier fields already set.
    /// </summary>
    public override bool ReadXml(XmlReader subtree)
    {
        var key = string.Empty;
        var value = string.Empty;

        try
        {
            subtree.MoveToContent();
            while (subtree.Read())
            {
                if (subtree.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                key = subtree.Name;

                subtree.Read();
                value = subtree.Value;

                switch (key)
                {
                    case "amount":
                        Amount = System.Convert.ToInt32(value);
                        break;

                    case "type":
                        Type = (BoosterType)System.Enum.Parse(typeof(BoosterType), value);
                        break;
                }
            }

            return true;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            Debug.LogErrorFormat("{0} {1}", key, value);
        }

        return false;
    }
}

public class CoinsMailReward : MailRewardBase
{
    public int Coins { get; private set; }

    public override void ReceiveReward()
    {
        GameController.Instance.AddRewardCoins(Coins);
    }

    public override string GetUIPrefabName()
    {
        // Coin rewards always use the fixed prefab name "coins".
        return "coins";
    }

    public override string GetUIText()
    {
        return Coins.ToString();
    }

    /// <summary>
    /// Same parsing scheme as the booster reward, but only a coins element is read; for example, a
    /// coins element containing 50 gives Coins 50.
    /// </summary>
    public override bool ReadXml(XmlReader subtree)
    {
        var key = string.Empty;
        var value = string.Empty;

        try
        {
            subtree.MoveToContent();
            while (subtree.Read())
            {
                if (subtree.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                key = subtree.Name;

                subtree.Read();
                value = subtree.Value;

                switch (key)
                {
                    case "coins":
                        Coins = System.Convert.ToInt32(value);
                        break;
                }
            }

            return true;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
            Debug.LogErrorFormat("{0} {1}", key, value);
        }

        return false;
    }
}

/// <summary>
/// Contract for each reward kind: parse itself from a reward subtree, apply itself to the game, and
/// supply the UI prefab name and label text.
/// </summary>
public abstract class MailRewardBase
{
    public abstract void ReceiveReward();

    public abstract string GetUIPrefabName();

    public abstract string GetUIText();

    public abstract bool ReadXml(XmlReader subtree);
}

public class MailSystem
{
    /// <summary>
    /// Keyed by each mail element's name attribute.
    /// </summary>
    private Dictionary<string, Mail> _mails = new Dictionary<string, Mail>();

    public MailSystem()
    {
        // Loading happens in the constructor, so AssetBundlesLoader must already be able to supply
        // the asset when a MailSystem is created.
        Init();
    }

    private void Init()
    {
        ReadXml();
    }

    public Mail GetMailById(string id)
    {
        // Returns null for an id that was not in the XML.
        return _mails.ContainsKey(id) ? _mails[id] : null;
    }

    private bool ReadXml()
    {
        // The negated check uses Unity's object truth test, so a destroyed asset counts as missing
        // as well as a null one.
        var settings = AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, "mails");
        if (!settings)
        {
            Debug.Log("Problem loading XML");
            return false;
        }

        MemoryStream stream = new MemoryStream(settings.bytes);
        XmlReader reader = XmlReader.Create(stream);

        reader.MoveToContent();
        // Visits every mail element anywhere in the document, in order.
        while (reader.ReadToFollowing("mail"))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                var name = reader.GetAttribute("name");
                // A repeated name reuses the same Mail, and the later element's data overwrites
                // the earlier one.
                if (!_mails.ContainsKey(name))
                {
                    _mails.Add(name, new Mail(name));
                }
                // The result of Mail.ReadXml is ignored, so this method returns true whenever the
                // asset loaded, even if individual mails failed to parse.
                _mails[name].ReadXml(reader.ReadSubtree());
            }
        }

        return true;
    }
}
