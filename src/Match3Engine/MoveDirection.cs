/*
 * Four move directions, with Down first and so the default value.
 */
namespace Match3Engine
{
  public enum MoveDirection
  {
    Down,
    Up,
    Left,
    Right
  }
}
