// Stand-in for DOTween's enums, delegates and easing curves (DG.Tweening).
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only six of DOTween's eases are here; the library's enum starts with Unset and also has
    /// OutSine and many more, so the numeric values differ.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine, InOutSine,
        InQuad, OutQuad, InOutQuad
    }

    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// WorldAxisAdd, which DOTween has, is not offered here.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public enum PathType { Linear, CatmullRom }

    // Only matters for look-ahead orientation, which src never asks for.
    public enum PathMode { Ignore, Full3D, Sidescroller2D }

    internal static class EaseCurve
    {
        const float Pi = MathF.PI;

        // Maps a time fraction (0..1) through the curve.
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - MathF.Cos(t * Pi / 2f);
                case Ease.InOutSine: return -(MathF.Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                default: return t;
            }
        }

        static float In(float t, float p) => MathF.Pow(t, p);

        static float Out(float t, float p) => 1f - MathF.Pow(1f - t, p);

        static float InOut(float t, float p) =>
            t < 0.5f ? MathF.Pow(2f, p - 1f) * MathF.Pow(t, p) : 1f - MathF.Pow(-2f * t + 2f, p) / 2f;
    }
}
