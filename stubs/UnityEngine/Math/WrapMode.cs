// Stand-in for Unity's UnityEngine.WrapMode: how a curve or clip behaves past its ends.
namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }
}
