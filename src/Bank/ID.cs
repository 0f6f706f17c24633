/*
 * Maps bank window open types to parameter strings; any other value maps to an empty string.
 */
namespace Bank
{
    public static class ID
    {
        public static string Parametr(this UIBankPopup.WindowOpenType value)
        {
            switch (value)
            {
                case UIBankPopup.WindowOpenType.UnintendedOpen:
                    return "unintended_open";
                case UIBankPopup.WindowOpenType.IntendedOpen:
                    return "intended_open";
                case UIBankPopup.WindowOpenType.AutoOpen:
                    return "auto_open";
            }

            return string.Empty;
        }
    }
}
