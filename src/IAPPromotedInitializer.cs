using UnityEngine;

/// <summary>
/// Starts listening for App Store promoted purchases as soon as the game starts on iOS, before
/// the game's own payment system exists; AppStorePaymentSystem later takes the purchases the
/// listener collected.
/// </summary>
public class IAPPromotedInitializer : MonoBehaviour
{
    public static IAPPromotedStoreListener listener;

    private void Awake()
    {
        if (listener == null && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            listener = new IAPPromotedStoreListener();
        }
    }
}
