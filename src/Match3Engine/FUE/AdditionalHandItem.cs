/*
 * AdditionalItem variant that adds no behaviour beyond the shared base.
 */
using Match3Engine;
using UnityEngine;

namespace Match3Engine.FUE
{
    public class AdditionalHandItem : AdditionalItem
    {

    }
}
