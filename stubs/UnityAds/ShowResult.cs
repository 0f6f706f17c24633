// Stand-in for Unity Ads (UnityEngine.Advertisements): the result of showing an ad, which the game's
// analytics interfaces take as a parameter.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}
