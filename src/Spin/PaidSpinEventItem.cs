/*
 * Spin event type with no added behavior; PaidSpinEventNode checks for this type before setting
 * the spin to Ready.
 */
namespace Spin
{
    public class PaidSpinEventItem : SpinEventItem
    {
    }
}
