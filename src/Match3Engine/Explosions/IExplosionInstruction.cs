using System.Collections;

namespace Match3Engine.Explosions
{
#pragma warning disable 109

  /// <summary>
  /// Rule of element with which explosion collaborated.
  /// </summary>
  public interface IExplosionInstruction
  {
    /// <summary>
    /// Mechanic behind instruction.
    /// </summary>
    /// <returns>Instruction process.</returns>
    IEnumerator Do( Slot center );
  }
#pragma warning restore 109
}
