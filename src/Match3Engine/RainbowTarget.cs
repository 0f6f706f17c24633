/*
 * Rainbow target entry pairing a probability with the sides it applies to.
 */
namespace Match3Engine
{
  public struct RainbowTarget
  {
    public float probability;

    public Side[] sides;
  }
}
