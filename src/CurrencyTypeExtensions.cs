/*
 * Maps a currency string to a CurrencyType through a lower-cased lookup table.
 */
using System;
using System.Collections.Generic;

public static class CurrencyTypeExtensions
{
	public static CurrencyType GetCurrencyType(string typeString)
	{
		CurrencyType result;
		// Matching ignores case, so "Coins" gives GameMoney. Any unknown string, for example
		// "usd", gives RealMoney.
		if (!CurrencyTypeExtensions._currencyTypes.TryGetValue(typeString.ToLower(), out result))
		{
			result = CurrencyType.RealMoney;
		}
		return result;
	}

	private static Dictionary<string, CurrencyType> _currencyTypes = new Dictionary<string, CurrencyType>
	{
		{
			"$",
			CurrencyType.RealMoney
		},
		{
			"coins",
			CurrencyType.GameMoney
		},
		{
			"group",
			CurrencyType.Group
		}
	};
}
