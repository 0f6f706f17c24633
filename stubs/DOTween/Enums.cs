// Stand-in for DOTween (Demigiant) enums in DG.Tweening: Ease, LoopType, PathType, PathMode, RotateMode.
// The numeric order follows the library's, since scenes and settings assets store these as numbers.
namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum PathType { Linear, CatmullRom, CubicBezier }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Enums
{
    // How a tween is being moved: by the frame loop (Update) or jumped to a position by
    // Complete/Rewind/Restart or by its parent sequence (Goto).
    public enum UpdateMode { Update, Goto }
}

namespace DG.Tweening.Plugins.Options
{
    // Plugin option structs: they only type TweenerCore<T1,T2,TPlugOptions> as the library does.
    public struct FloatOptions { public bool snapping; }
    public struct VectorOptions { public bool snapping; }
    public struct ColorOptions { public bool alphaOnly; }
    public struct NoOptions { }
    public struct QuaternionOptions { public RotateMode rotateMode; }
    public struct PathOptions { public PathMode mode; }
}
