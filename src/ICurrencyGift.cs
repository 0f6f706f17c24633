/*
 * Lets a gift expose which soft currency type it grants.
 */
using UnityEngine;
using System;

public interface ICurrencyGift
{
    SoftCurrencyType ValueType { get; }
}
