/*
 * Special offer asset with total and daily coin amounts, which UIMonthlySpecialOfferPack shows as
 * text.
 */
using UnityEngine;

public class MonthlySpecialOfferSO : SpecialOfferSO
{
    [Header("MonthlySpecialOfferSO")]
    public int totalCoins;

    public int dailyCoins;
}
