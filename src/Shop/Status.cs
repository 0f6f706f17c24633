/*
 * Shop item status, with unlocked first and so the default value.
 */
namespace Shop
{
  public enum Status
  {
    unlocked,
    locked,
    bought
  }
}
