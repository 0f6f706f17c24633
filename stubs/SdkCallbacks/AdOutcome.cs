// Stand-in helper shared by the ad SDK stand-ins: how a video that a test made ready ends when shown.
namespace SdkStandIn
{
    public enum AdOutcome { Completed, Skipped, Failed }
}
