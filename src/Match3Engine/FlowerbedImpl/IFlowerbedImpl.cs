/*
 * Flowerbed behaviour, initialised with and asked to crush against a flowerbed context.
 */
namespace Match3Engine.FlowerbedImpl
{
  public interface IFlowerbedImpl
  {
    void Initialize(Flowerbed context);

    void TryCrush(Flowerbed context);
  }
}
