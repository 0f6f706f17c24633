namespace BackOfficeSDK
{
    /// <summary>
    /// The account overlay's request for a Facebook token: the game answers with the token, or
    /// reports that the login was cancelled or failed.
    /// </summary>
    public interface IFacebookTokenCallback
    {
        void SendToken(string token);

        void SendCancelled();

        void SendError();
    }
}
