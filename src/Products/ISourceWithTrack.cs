/*
 * Source that can record tracking for a product.
 */
using UnityEngine;


namespace Products
{
  public interface ISourceWithTrack
  {
    void Track(Product product);
  }
}
