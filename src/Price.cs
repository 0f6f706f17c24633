/*
 * Serializable cost made of a currency type and an amount; GetIcon looks up that currency's
 * sprite.
 */
using UnityEngine;

[System.Serializable]
public class Price
{
    public SoftCurrencyType currencyType; 
    public int value;

    public Sprite GetIcon()
    {
        var spriteData = ResourceManager.GetCurrencySettings();
        return spriteData.FindSprite(currencyType);
    }
}
