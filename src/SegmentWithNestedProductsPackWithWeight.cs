/*
 * Segment that also carries a text key pair and a weighted nested products pack.
 */
using UnityEngine;
using Products;

[CreateAssetMenu(menuName = "SpecialEvent/Segments/SegmentWithNestedProductsPackWithWeight")]
public class SegmentWithNestedProductsPackWithWeight : Segment
{
    public KeySheetPair text;
    public NestedProductsPackWithWeight productsPack;
}
