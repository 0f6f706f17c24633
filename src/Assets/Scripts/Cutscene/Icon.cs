/*
 * Enumerates icon kinds, with none as the first, default zero value.
 */
namespace Assets.Scripts.Cutscene
{
    public enum Icon
    {
        none,
        house,
        meat,
        warning
    }
}
