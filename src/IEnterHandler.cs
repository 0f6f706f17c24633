/*
 * Analytics handler for account entry and the session lifecycle: connect, login, disconnect,
 * registration, user identity and push token, Facebook link changes with a level id, plus unsync,
 * daily bonus, balance and device info reports.
 */
using Backoffice;

public interface IEnterHandler : IAnalyticsHandler
{
    void AccountEntered();
    void SetPushToken(string token);
    void SetUserID(string userID, int levelId);
    void Connect();
    void Login();

    void Disconnect();

    void ConnectToFacebook(int levelId);
    void DisconnectFacebook(int levelId);

    void UserProfile(string id, int social_type_id = 1);

    void Registration();

    void Unsync(DTOUnsync data);
    void DailyBonus(DTODailyBonus data);
    void Balance(DTOBalance data);

    void SendDeviceInfo(AnalyticsUtils.DeviceInfo info);
}
