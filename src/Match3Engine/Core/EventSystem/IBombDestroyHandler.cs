/*
 * Bomb event handler with one overload carrying radius, explosion and slot and one carrying only
 * the radius.
 */
namespace Match3Engine.Core.EventSystem
{
  using Match3Engine.Explosions;

  public interface IBombDestroyHandler : Core.EventSystem.IEventHandler
  {
    void OnBomb(int radius, IExplosion explosion, Slot slot);

    void OnBomb(int radius);
  }
}
