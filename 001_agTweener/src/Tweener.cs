using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace agTweener
{
    /// <summary>
    /// Starts tweens and runs them: one UI timer hands every running tween the time since its
    /// last tick. A completed tween is dropped, then its onComplete is called with its parameters.
    /// </summary>
    public static class Tweener
    {
        private static readonly List<TweenListItem> items = new List<TweenListItem>();
        private static DispatcherTimer timer;
        private static DateTime lastTick;

        /// <summary>Tweens the element's values to those set in p.</summary>
        public static void addTween(FrameworkElement target, TweenParameter p, TweenEvent onComplete, params object[] onCompleteParams)
        {
            addTween(target, p, null, null, null, null, onComplete, onCompleteParams);
        }

        public static void addTween(FrameworkElement target, TweenParameter p, TweenEvent onStart, object[] onStartParams, TweenEvent onUpdate, object[] onUpdateParams, TweenEvent onComplete, object[] onCompleteParams)
        {
            Add(new TweenListItem(target, p, onStart, onStartParams, onUpdate, onUpdateParams, onComplete, onCompleteParams));
        }

        /// <summary>Tweens the numbers from start to p.DoubleArray, handing them to onUpdate.</summary>
        public static void addTween(double[] start, TweenParameter p, TweenEvent onStart, object[] onStartParams, TweenEvent onUpdate, object[] onUpdateParams, TweenEvent onComplete, object[] onCompleteParams)
        {
            Add(new TweenListItem(start, p, onStart, onStartParams, onUpdate, onUpdateParams, onComplete, onCompleteParams));
        }

        /// <summary>Tweens the point from start to p.Point, handing it to onUpdate.</summary>
        public static void addTween(Point start, TweenParameter p, TweenEvent onStart, object[] onStartParams, TweenEvent onUpdate, object[] onUpdateParams, TweenEvent onComplete, object[] onCompleteParams)
        {
            Add(new TweenListItem(start, p, onStart, onStartParams, onUpdate, onUpdateParams, onComplete, onCompleteParams));
        }

        private static void Add(TweenListItem item)
        {
            item.Completed += ItemCompleted;
            items.Add(item);
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(15);
                timer.Tick += Tick;
            }
            if (!timer.IsEnabled)
            {
                lastTick = DateTime.UtcNow;
                timer.Start();
            }
        }

        private static void Tick(object sender, EventArgs e)
        {
            DateTime now = DateTime.UtcNow;
            TimeSpan interval = now - lastTick;
            lastTick = now;
            // A copy: tweens complete, and onComplete may start new ones, during the loop.
            foreach (TweenListItem item in items.ToArray())
                item.HandleTick(interval);
            if (items.Count == 0)
                timer.Stop();
        }

        private static void ItemCompleted(object sender, EventArgs e)
        {
            TweenListItem item = (TweenListItem)sender;
            items.Remove(item);
            if (item.OnComplete != null)
                item.OnComplete(item.OnCompleteParams);
        }
    }
}
