/*
 * Analytics handler for piggy bank purchase and progress data objects.
 */
namespace PiggyBank
{
  public interface IPiggyBankHandler : IAnalyticsHandler
  {
    void PiggyBankPurchase(DTOPiggyBankPurchase data);
    void PiggyBankProgress(DTOPiggyBankProgress data);
  }
}
