/*
 * Neighbour directions, four straight and four diagonal, with Null first and so the default value.
 */
namespace Match3Engine
{
  public enum Side
  {
    Null,
    Top,
    Bottom,
    Right,
    Left,
    TopRight,
    TopLeft,
    BottomRight,
    BottomLeft
  }
}
