using Assets.Scripts.UI.Managers;
using UnityEngine;
using UI.Utility;
using Assets.Scripts.Utils;
using Modules.Analytics;


namespace Products
{
  public interface ISourceWithTrack
  {
    /// <summary>
    /// Takes the product to track; sources without tracking need not implement this.
    /// </summary>
    void Track(Product product);
  }
}
