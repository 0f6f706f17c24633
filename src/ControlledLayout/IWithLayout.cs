/*
 * Contract for objects that compute their own layout through CalculateLayout.
 */
namespace ControlledLayout
{
    public interface IWithLayout 
    {
        void CalculateLayout();
    }
}
