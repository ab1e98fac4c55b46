/*
 * Computes eased tween values: each public method hands its argument array and one in-curve to one
 * of four shapes, which turn the time into a progress, apply the curve (turned or split into
 * halves) and scale the result to b + c * y. No state is kept, so calls can come in any order.
 * Curves receive the whole array so that one can read an extra argument; only Back does. Fewer
 * than four arguments throw IndexOutOfRangeException when the duration is read.
 */
using System;

namespace agTweener
{
    /// <summary>
    /// The easing curves, one per TransitionType member and named as it (TweenListItem finds them
    /// by reflection). Each takes (t, b, c, d): the time, the start value, the change and the
    /// duration, and gives b at t = 0 and b + c at t = d. A family is built from its in-curve y(u)
    /// over the progress u = t / d: out is the in-curve turned about its middle, in-out runs the
    /// in-curve over the first half and the out-curve over the second, out-in the other way round.
    /// </summary>
    public static class Equations
    {
        private delegate double Curve(double u, double[] args);

        /// <summary>
        /// With the linear curve this is b + c * t / d: easeNone(1, 10, 20, 2) gives 10 + 20 * 0.5
        /// = 20.
        /// </summary>
        public static double easeNone(params double[] a) { return In(a, Linear); }

        public static double easeInQuad(params double[] a) { return In(a, Quad); }
        public static double easeOutQuad(params double[] a) { return Out(a, Quad); }
        public static double easeInOutQuad(params double[] a) { return InOut(a, Quad); }
        public static double easeOutInQuad(params double[] a) { return OutIn(a, Quad); }

        public static double easeInCubic(params double[] a) { return In(a, Cubic); }
        public static double easeOutCubic(params double[] a) { return Out(a, Cubic); }
        public static double easeInOutCubic(params double[] a) { return InOut(a, Cubic); }
        public static double easeOutInCubic(params double[] a) { return OutIn(a, Cubic); }

        public static double easeInQuart(params double[] a) { return In(a, Quart); }
        public static double easeOutQuart(params double[] a) { return Out(a, Quart); }
        public static double easeInOutQuart(params double[] a) { return InOut(a, Quart); }
        public static double easeOutInQuart(params double[] a) { return OutIn(a, Quart); }

        public static double easeInQuint(params double[] a) { return In(a, Quint); }
        public static double easeOutQuint(params double[] a) { return Out(a, Quint); }
        public static double easeInOutQuint(params double[] a) { return InOut(a, Quint); }
        public static double easeOutInQuint(params double[] a) { return OutIn(a, Quint); }

        public static double easeInSine(params double[] a) { return In(a, Sine); }
        public static double easeOutSine(params double[] a) { return Out(a, Sine); }
        public static double easeInOutSine(params double[] a) { return InOut(a, Sine); }
        public static double easeOutInSine(params double[] a) { return OutIn(a, Sine); }

        public static double easeInCirc(params double[] a) { return In(a, Circ); }
        public static double easeOutCirc(params double[] a) { return Out(a, Circ); }
        public static double easeInOutCirc(params double[] a) { return InOut(a, Circ); }
        public static double easeOutInCirc(params double[] a) { return OutIn(a, Circ); }

        public static double easeInExpo(params double[] a) { return In(a, Expo); }
        public static double easeOutExpo(params double[] a) { return Out(a, Expo); }
        public static double easeInOutExpo(params double[] a) { return InOut(a, Expo); }
        public static double easeOutInExpo(params double[] a) { return OutIn(a, Expo); }

        public static double easeInElastic(params double[] a) { return In(a, Elastic); }
        public static double easeOutElastic(params double[] a) { return Out(a, Elastic); }
        public static double easeInOutElastic(params double[] a) { return InOut(a, Elastic); }
        public static double easeOutInElastic(params double[] a) { return OutIn(a, Elastic); }

        public static double easeInBack(params double[] a) { return In(a, Back); }
        public static double easeOutBack(params double[] a) { return Out(a, Back); }
        public static double easeInOutBack(params double[] a) { return InOut(a, Back); }
        public static double easeOutInBack(params double[] a) { return OutIn(a, Back); }

        public static double easeInBounce(params double[] a) { return In(a, Bounce); }
        public static double easeOutBounce(params double[] a) { return Out(a, Bounce); }
        public static double easeInOutBounce(params double[] a) { return InOut(a, Bounce); }
        public static double easeOutInBounce(params double[] a) { return OutIn(a, Bounce); }

        #region Shapes: the value b + c * y at the progress u (1 from the duration on)

        private static double Progress(double[] a)
        {
            // Only a time past the duration is clamped, to 1, so the tween ends exactly at b + c;
            // a negative time gives a negative progress. A zero duration gives 1 for any time from
            // 0 on. Example: t = 0.5, d = 2 gives 0.25; t = 3, d = 2 gives 1.
            return a[0] >= a[3] ? 1 : a[0] / a[3];
        }

        private static double In(double[] a, Curve y)
        {
            // Example: easeInQuad(1, 10, 20, 2) has u = 0.5 and y = 0.25, and gives 10 + 20 * 0.25
            // = 15; easeOutQuad gives 1 - 0.5² = 0.75, so 25.
            return a[1] + a[2] * y(Progress(a), a);
        }

        private static double Out(double[] a, Curve y)
        {
            return a[1] + a[2] * Turned(y, Progress(a), a);
        }

        private static double InOut(double[] a, Curve y)
        {
            double u = Progress(a);
            // At u = 0.5 the second branch gives (1 + 1 - y(1)) / 2 = 0.5, where the first half
            // ends. For Quad, u = 0.25 gives 0.125 and u = 0.75 gives (1 + 0.75) / 2 = 0.875.
            return a[1] + a[2] * (u < 0.5 ? y(2 * u, a) / 2 : (1 + Turned(y, 2 * u - 1, a)) / 2);
        }

        private static double OutIn(double[] a, Curve y)
        {
            double u = Progress(a);
            // For Quad, u = 0.25 gives (1 - 0.25) / 2 = 0.375.
            return a[1] + a[2] * (u < 0.5 ? Turned(y, 2 * u, a) / 2 : (1 + y(2 * u - 1, a)) / 2);
        }

        private static double Turned(Curve y, double u, double[] a)
        {
            // Mirrors the curve through (0.5, 0.5), so Turned(0) = 0 and Turned(1) = 1 still hold.
            return 1 - y(1 - u, a);
        }
        #endregion

        #region In-curves: y(0) = 0, y(1) = 1

        private static double Linear(double u, double[] a) { return u; }
        private static double Quad(double u, double[] a) { return u * u; }
        private static double Cubic(double u, double[] a) { return u * u * u; }
        private static double Quart(double u, double[] a) { return u * u * u * u; }
        private static double Quint(double u, double[] a) { return u * u * u * u * u; }
        private static double Sine(double u, double[] a) { return 1 - Math.Cos(u * Math.PI / 2); }
        private static double Circ(double u, double[] a) { return 1 - Math.Sqrt(1 - u * u); }
        /// <summary>
        /// At u = 0 the power is 2^-10, about 0.001 rather than 0, so that case is set to 0 to
        /// start exactly at b.
        /// </summary>
        private static double Expo(double u, double[] a) { return u == 0 ? 0 : Math.Pow(2, 10 * (u - 1)); }

        // A sine growing as the exponential curve, period 0.3 of the duration, reaching 1 at u = 1.
        private static double Elastic(double u, double[] a)
        {
            const double p = 0.3;
            // At u = 1 the angle is -π/2, so the value is -1 * -1 = 1. No argument after d is
            // read, so the period stays fixed.
            return u == 0 ? 0 : -Math.Pow(2, 10 * (u - 1)) * Math.Sin((u - 1 - p / 4) * 2 * Math.PI / p);
        }

        // Backs off first; the overshoot s is the argument after d, 1.70158 (about a tenth) by default.
        private static double Back(double u, double[] a)
        {
            // With the default s, u = 0.5 gives 0.25 * (2.70158 * 0.5 - 1.70158) ≈ -0.088, below
            // the start; u = 1 gives 1 for any s. The fifth argument sets s for all four Back
            // families.
            double s = a.Length > 4 ? a[4] : 1.70158;
            return u * u * ((s + 1) * u - s);
        }

        // A ball dropped on the floor (the out-curve: arcs of height 1/4, 1/16, 1/64), turned.
        private static double Bounce(double u, double[] a)
        {
            // Progress and result are both flipped to make the in-curve from the out-curve: u = 1
            // becomes 0 here, y = 0, and 1 is returned.
            u = 1 - u;
            double y;
            // 7.5625 is 2.75², so the first arc reaches 1 at u = 1/2.75; each later arc is that
            // parabola shifted and lifted. Example: progress 0.6 becomes u = 0.4, the second
            // branch, u ≈ -0.145, y ≈ 0.910, result ≈ 0.090.
            if (u < 1 / 2.75) y = 7.5625 * u * u;
            else if (u < 2 / 2.75) { u -= 1.5 / 2.75; y = 7.5625 * u * u + 0.75; }
            else if (u < 2.5 / 2.75) { u -= 2.25 / 2.75; y = 7.5625 * u * u + 0.9375; }
            else { u -= 2.625 / 2.75; y = 7.5625 * u * u + 0.984375; }
            return 1 - y;
        }
        #endregion
    }
}
