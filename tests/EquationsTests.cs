using System;
using agTweener;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The easing curves, found the way TweenListItem finds them. Only Equations runs here: the
    /// rest of agTweener holds WPF/Silverlight elements, which do not load under Mono.
    /// </summary>
    public class EquationsTests
    {
        private delegate double TransitionFunction(params double[] args);

        [Fact]
        public void EveryTransition_ResolvesAndRunsFromStartToEndInItsFamilyShape()
        {
            const double b = 2, c = 3, d = 1.5;
            foreach (string name in Enum.GetNames(typeof(TransitionType)))
            {
                var func = (TransitionFunction)Delegate.CreateDelegate(typeof(TransitionFunction), typeof(Equations).GetMethod(name));
                Assert.True(Math.Abs(func(0, b, c, d) - b) < 1e-9, name + " at t = 0");
                Assert.True(Math.Abs(func(d, b, c, d) - (b + c)) < 1e-9, name + " at t = d");

                // Early on an in-curve (in-out too) lags the straight line, an out-curve leads it.
                double early = func(d / 4, b, c, d), line = b + c / 4;
                if (name.StartsWith("easeIn"))
                    Assert.True(early < line, name + " below the line");
                else if (name.StartsWith("easeOut"))
                    Assert.True(early > line, name + " above the line");
                else
                    Assert.Equal(line, early, 9);

                // In-out and out-in: each value at d/2 - x mirrors the one at d/2 + x.
                if (name.Contains("InOut") || name.Contains("OutIn"))
                    foreach (double x in new[] { 0.2, 0.6 })
                        Assert.True(Math.Abs(func(d / 2 - x, b, c, d) + func(d / 2 + x, b, c, d) - (2 * b + c)) < 1e-9, name + " symmetric");
            }
        }
    }
}
