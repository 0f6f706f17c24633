/*
 * Special offer made up of several ISpecialOffer packs, exposed as an array.
 */
using UnityEngine;

public interface ICombinedSpecialOffer
{
    ISpecialOffer[] Packs { get; }
}
