/*
 * Seven animal types; by declaration order, tigers is 0 and other is 6.
 */
namespace Training
{
    public enum AnimalType
    {
        tigers,
        lions,
        panthers,
        zebras,
        giraffes,
        rhinos,
        other
    }
}
