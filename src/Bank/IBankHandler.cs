/*
 * Analytics handler for bank events: opening, opening more, purchases, and offer show-ups and
 * offer purchases, each with its own DTO.
 */
namespace Bank
{
    public interface IBankHandler: IAnalyticsHandler
    {
        void BankOpen(DTOBankOpen data);
        void BankOpenMore(DTOBankOpenMore data);
        void BankPurchase(DTOBankPurchase data);

        void BankOfferShowUp(DTOOfferShowUp data);
        void BankOfferPurchase(DTOOfferPurchase data);
    }
}
