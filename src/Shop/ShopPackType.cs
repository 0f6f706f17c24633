/*
 * Shop pack categories: animals, buildings and skins.
 */
namespace Shop
{
  public enum ShopPackType
  {
    Animals,
    Buildings,
    Skins
  }
}
