// Stand-in for DOTween (DG.Tweening): the eases the game names, as functions of the time fraction.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only these eases exist here, so their int values differ from DOTween's Ease, which also has
    /// InOut forms of most curves and the Flash eases.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InQuad, OutQuad, InCubic, OutCubic, InQuart, OutQuart, OutQuint, OutExpo, InCirc, OutCirc, InBack, OutBack, InOutBack, OutElastic, InBounce, OutBounce }

    static class Easing
    {
        internal static float Evaluate(Ease ease, float t, float overshoot)
        {
            double x = t, s = overshoot, u = 1 - x;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InQuad: return (float)(x * x);
                case Ease.InCubic: return (float)(x * x * x);
                case Ease.OutCubic: return (float)(1 - u * u * u);
                case Ease.InQuart: return (float)(x * x * x * x);
                case Ease.OutQuart: return (float)(1 - u * u * u * u);
                case Ease.OutQuint: return (float)(1 - u * u * u * u * u);
                case Ease.OutExpo: return t >= 1 ? 1 : (float)(1 - Math.Pow(2, -10 * x));
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - x * x));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - u * u);
                case Ease.InBack: return (float)(x * x * ((s + 1) * x - s));
                case Ease.OutBack: return (float)(1 - u * u * ((s + 1) * u - s));
                case Ease.InOutBack:
                    s *= 1.525;
                    if (x < 0.5) return (float)(2 * x * x * ((s + 1) * 2 * x - s));
                    return (float)(1 - 2 * u * u * ((s + 1) * 2 * u - s));
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * 2 * Math.PI / 3) + 1);
                case Ease.InBounce: return 1 - Bounce(1 - t);
                case Ease.OutBounce: return Bounce(t);
                default: return (float)(1 - u * u); // OutQuad, and Unset: DOTween's default ease
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
