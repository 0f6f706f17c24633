/*
 * Share data: a share flag, the level id and key, and the level type.
 */
namespace Match3Engine
{
  public struct Share
  {
    public bool share;

    public string levelId;

    public string levelKey;

    public Match3Type levelType;
  }
}
