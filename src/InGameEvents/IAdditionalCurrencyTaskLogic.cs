/*
 * Reports whether an additional-currency task counts as completed.
 */
namespace InGameEvents {
  public interface IAdditionalCurrencyTaskLogic {
    bool IsCompleted ();
  }
}
