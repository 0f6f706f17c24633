/*
 * Result contract in the Google Play services API namespace, exposing getStatus.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}
