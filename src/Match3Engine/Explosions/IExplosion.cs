using UnityEngine;
using System.Collections;

namespace Match3Engine.Explosions
{
  /// <summary>
  /// Logic of explosion.
  /// Action that perform with block after expltsion.
  /// </summary>
  public interface IExplosion
  {
    /// <summary>
    /// Mechanic behind explosion.
    /// </summary>
    /// <returns>Explosion process.</returns>
    IEnumerator Do(Bomb context);
  }
}
