/*
 * Holds currency settings in an asset made of two serialized lists, available and additional. The
 * two lists are joined into Currencys each time the asset is enabled, and the sprite and effect
 * lookups by type search that joined list. ReplaceItem merges runtime overrides into the joined
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Currency Settings")]
public class CurrencySettings : ScriptableObject
{
    [System.Serializable]
    public class CurrencySettingsItem
    {
        public SoftCurrencyType type;
        public Sprite sprite;
        public int startValue;
        public GameObject effect;
    }

    public List<CurrencySettingsItem> Currencys { get; private set; }

    [SerializeField]
    private List<CurrencySettingsItem> availableCurrency = new List<CurrencySettingsItem>();

    public List<CurrencySettingsItem> AvailableCurrency { get { return availableCurrency; } }

    [SerializeField]
    private List<CurrencySettingsItem> additionalCurrency = new List<CurrencySettingsItem>();

    [ContextMenu("OnEnable")]
    void OnEnable()
    {
        // Available entries come first, so for a duplicated type Find returns the available entry.
        // Rebuilding the list here discards items that ReplaceItem appended.
        Currencys = new List<CurrencySettingsItem>();
        Currencys.AddRange(availableCurrency);
        Currencys.AddRange(additionalCurrency);
    }


    public bool HasItem(SoftCurrencyType type)
    {
        // Unlike the lookups below, this check counts only available currencies and ignores
        // additional ones.
        return availableCurrency.Find(x => x.type == type) == null ? false : true;
    }

    public Sprite FindSprite(SoftCurrencyType type)
    {
        var item = Currencys.Find(x => x.type == type);
        Sprite res = null;

        if (item != null)
        {
            res = item.sprite;
        } else
        {
            // A missing type logs an error and returns null without throwing.
            Debug.LogErrorFormat("[CurrencySettings] Type {0} item is null", type);
        }
        return res;
    }

    public GameObject FindEffect(SoftCurrencyType type)
    {
        var item = Currencys.Find(x => x.type == type);
        GameObject res = null;

        if (item != null)
        {
            res = item.effect;
        }
        else
        {
            Debug.LogErrorFormat("[CurrencySettings] Type {0} item is null", type);
        }
        return res;
    }

    public void ReplaceItem(CurrencySettingsItem item)
    {
        // Items are matched by type, and an unknown type is appended whole.
        int index = Currencys.FindIndex(x => x.type == item.type);

        if(index == -1)
        {
            Currencys.Add(item);
        }
        else
        {
            // This is the same object held in the serialized list, so edits made here change that
            // entry as well.
            var currentItem = Currencys[index];

            if(item.sprite != null)
            {
                currentItem.sprite = item.sprite;
            }

            if(item.effect != null)
            {
                currentItem.effect = item.effect;
            }

            // A null sprite or effect and a startValue of -1 or less all mean keep the current
            // value. For example, an item with startValue -1 and only a new sprite changes just
            // the sprite.
            if (item.startValue > -1)
            {
                currentItem.startValue = item.startValue;
            }
        }
    }
}
