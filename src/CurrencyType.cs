/// <summary>
/// Currency kinds that CurrencyTypeExtensions parses from price strings.
/// </summary>
public enum CurrencyType
{
	GameMoney,
	RealMoney,
	None,
	Group
}
