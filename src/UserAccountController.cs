/*
 * Lazily created singleton that picks the first active account from a fixed priority list
 * (Facebook, then social services, then device) and caches its token and id. UpdateUserAccount
 * must be called again to notice a login change.
 */
using System;

[Obsolete]
public class UserAccountController
{
    private static UserAccountController _instance;

    private string _currentToken;
    private string _currentId;
    private UserAccount _currentAccount;

    private UserAccount[] _accounts;

    public static UserAccountController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UserAccountController();
            }
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get
        {
            return _instance != null;
        }
    }

    public UserAccountController()
    {
        // DefaultUserAccount keeps the base IsActive of true, so it is the fallback and
        // GetActualAccount returns by the third entry at the latest.
        _accounts = new UserAccount[3]
        {
            new FacebookUserAccount(),
            new SocialServicesUserAccount(),
            new DefaultUserAccount()
        };
        UpdateUserAccount();
    }

    public UserAccount GetActualUserAccount()
    {
        return _currentAccount;
    }

    public string GetActualUserToken()
    {
        return _currentToken;
    }

    [Obsolete("Not User this code, use GameServer.Instance.GetUserID", true)]
    public string GetActualUserId()
    {
        return _currentId;
    }

    public string GetServerAuthType()
    {
        return _currentAccount.GetServerAuthType();
    }

    public bool UpdateUserAccount()
    {
        UserAccount previousAccount = _currentAccount;
        _currentAccount = GetActualAccount();
        _currentToken = _currentAccount.GetToken();
        _currentId = _currentAccount.GetUserId();
        // This compares instances, so only a change of provider counts; a new token from the same
        // provider returns false. The first call returns true because no account was set before.
        bool accountChanged = previousAccount != _currentAccount;
        if (accountChanged)
        {
            UnityEngine.Debug.Log("ACCOUNT CHANGED");
        }
        return accountChanged;
    }

    private UserAccount GetActualAccount()
    {
        for (int i = 0; i < _accounts.Length; i++)
        {
            if (_accounts[i].IsActive())
            {
                return _accounts[i];
            }
        }
        throw new Exception();
    }
}
