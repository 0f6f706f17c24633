/// <summary>
/// Soft currency kinds: the core currencies use 0 to 4, and the event currencies start at 1000.
/// </summary>
public enum SoftCurrencyType
{
    Stars = 0,
    Coins = 1,
    Materials = 2,
    Food = 3,
    Rating = 4,
    Hallowen = 1000,
    NewYear2017 = 1001,
    ZooBirthday = 1002,
    Halloween2019 = 1003,
    Event = 1004,
    EventHidden = 1005,
    SeamlessAnimal = 1006,
}
