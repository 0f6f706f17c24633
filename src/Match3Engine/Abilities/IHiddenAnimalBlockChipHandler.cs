/*
 * Event handler notified when a hidden animal block chip is initialised, attacked and removed.
 */
namespace Match3Engine.Abilities
{
  using Match3Engine.Core.EventSystem;

  public interface IHiddenAnimalBlockChipHandler : IEventHandler
  {
    void OnInit(HiddenAnimalBlockChip chip);

    void OnAttack(HiddenAnimalBlockChip chip);

    void OnRemove(HiddenAnimalBlockChip chip);
  }
}
