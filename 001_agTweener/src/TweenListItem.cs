/*
 * Drives one tween of a FrameworkElement or of plain values. A constructor records the start
 * values, the end values and the callbacks, and binds an easing method on Equations by the
 * transition's name. The owner then calls HandleTick with each frame's elapsed time. Once the
 * delay has passed, each tick eases every property the end parameters set and writes it to the
 * element, its transforms or the onUpdate arguments, firing onStart, then onUpdate, and finally
 * Completed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace agTweener
{
    public class TweenListItem
    {
        private TransitionType _transition;
        private FrameworkElement _feTarget;
        /// <summary>
        /// Easing function called as func(elapsed seconds, start value, change, duration seconds);
        /// its return is the value for that moment.
        /// </summary>
        private TransitionFunction func;

        /// <summary>
        /// start holds the values at creation, end the targets and current the latest eased values;
        /// each tick reads start and end and writes current.
        /// </summary>
        private TweenParameter start;
        private TweenParameter end;
        private TweenParameter current;

        /// <summary>
        /// timeframe and delay are fixed at construction. currentDelay grows on every tick,
        /// including ticks during the delay, while currentInterval grows only once the delay has
        /// passed.
        /// </summary>
        private TimeSpan timeframe;
        private TimeSpan delay;
        private TimeSpan currentInterval;
        private TimeSpan currentDelay;
        /// <summary>
        /// Set on the first tick past the delay, so onStart fires just once.
        /// </summary>
        private bool _started = false;

        /// <summary>
        /// Must match the static methods on Equations that CreateDelegate binds to, each taking its
        /// arguments as a params double array.
        /// </summary>
        private delegate double TransitionFunction(params double[] args);

        private TweenEvent _onStart;
        private object[] _onStartParams;

        private TweenEvent _onUpdate;
        private object[] _onUpdateParams;

        private TweenEvent _onComplete;
        private object[] _onCompleteParams;

        /// <summary>
        /// Raised by the tick that passes the duration, after that tick's values and onUpdate have
        /// been applied.
        /// </summary>
        internal event EventHandler Completed;

        internal TweenEvent OnStart { get { return _onStart; } }
        internal object[] OnStartParams { get { return _onStartParams; } }

        internal TweenEvent OnUpdate { get { return _onUpdate; } }
        internal object[] OnUpdateParams { get { return _onUpdateParams; } }

        internal TweenEvent OnComplete { get { return _onComplete; } }
        internal object[] OnCompleteParams { get { return _onCompleteParams; } }

        /// <summary>
        /// Start and current are both read from the element itself, so its values at construction
        /// time are where the tween begins.
        /// </summary>
        internal TweenListItem(FrameworkElement target, TweenParameter p, TweenEvent onStart, object[] onStartParams, TweenEvent onUpdate, object[] onUpdateParams, TweenEvent onComplete, object[] onCompleteParams)
        {
            _feTarget = target;
            this.InitListItem(p, onStart, onStartParams, onUpdate, onUpdateParams, onComplete, onCompleteParams);

            // Get current values of the object
            start = new TweenParameter();
            start.Init(_feTarget);

            // Assign the starting values to the current object
            // This lets us pass the current parameters to the onUpdate call
            // without changing the start parameters
            current = new TweenParameter();
            current.Init(_feTarget);

            // Assign final values of the object
            end = p;
        }

        /// <summary>
        /// Both copies are cloned, so easing current never alters start or the caller's array.
        /// HandleTick indexes start and current by the length of end's array, so the start array
        /// must be at least that long.
        /// </summary>
        internal TweenListItem(double[] DoubleArrayStart, TweenParameter p, TweenEvent onStart, object[] onStartParams, TweenEvent onUpdate, object[] onUpdateParams, TweenEvent onComplete, object[] onCompleteParams)
        {
            this.InitListItem(p, onStart, onStartParams, onUpdate, onUpdateParams, onComplete, onCompleteParams);
            
            // Get current values of the object
            start = new TweenParameter();
            start.DoubleArray = (double[])DoubleArrayStart.Clone();

            current = new TweenParameter();
            current.DoubleArray = (double[])DoubleArrayStart.Clone();

            // Assign final values of the object
            end = p;
        }

        /// <summary>
        /// start and current each get their own copy of pointStart, so easing current leaves start
        /// unchanged.
        /// </summary>
        internal TweenListItem(Point pointStart, TweenParameter p, TweenEvent onStart, object[] onStartParams, TweenEvent onUpdate, object[] onUpdateParams, TweenEvent onComplete, object[] onCompleteParams)
        {
            this.InitListItem(p, onStart, onStartParams, onUpdate, onUpdateParams, onComplete, onCompleteParams);
            
            // Get current values of the object
            start = new TweenParameter();
            start.Point = new Point(pointStart.X, pointStart.Y);

            current = new TweenParameter();
            current.Point = new Point(pointStart.X, pointStart.Y);

            // Assign final values of the object
            end = p;
        }

        private void InitListItem(TweenParameter p, TweenEvent onStart, object[] onStartParams, TweenEvent onUpdate, object[] onUpdateParams, TweenEvent onComplete, object[] onCompleteParams)
        {
            _onStart = onStart;
            _onStartParams = onStartParams;
            _onUpdate = onUpdate;
            _onUpdateParams = onUpdateParams;
            _onComplete = onComplete;
            _onCompleteParams = onCompleteParams;

            // Splits p.time, given in seconds, into minutes, seconds and milliseconds; 75.25 gives
            // 1 min, 15 s and 250 ms, and the int cast drops anything below a millisecond.
            int min = (int)Math.Floor(p.time / 60);
            int sec = (int)Math.Floor(p.time - (min * 60));
            int ms = (int)((p.time - Math.Floor(p.time)) * 1000);
            timeframe = new TimeSpan(0, 0, min, sec, ms);

            // When the delay is not positive, delay stays TimeSpan.Zero, so the first tick already
            // runs the tween.
            if (p.delay > 0)
            {
                min = (int)Math.Floor(p.delay / 60);
                sec = (int)Math.Floor(p.delay - (min * 60));
                ms = (int)((p.delay - Math.Floor(p.delay)) * 1000);
                delay = new TimeSpan(0, 0, min, sec, ms);
            }

            // Add transition
            _transition = p.transition;
            // Looks up the method on Equations whose name is the enum member's text, such as
            // easeOutQuad, so enum member names and method names must match exactly.
            func = (TransitionFunction)Delegate.CreateDelegate(typeof(TransitionFunction), typeof(Equations).GetMethod(p.transition.ToString()));
        }

        public void HandleTick(TimeSpan tickInterval)
        {
            // The comparison is strict, so a tick that lands exactly on the delay already runs the
            // tween.
            currentDelay += tickInterval;
            if (currentDelay < delay)
                return;

            // The delay has elapsed

            if (!_started)
            {
                if (_onStart != null)
                    _onStart(_onStartParams);
                _started = true;
            }
            // The whole tick is added even when part of it fell inside the delay: with a 1 s delay
            // and 0.4 s ticks, the third tick reaches 1.2 s and the tween starts with 0.4 s
            // elapsed.
            currentInterval += tickInterval;
            // current.time receives the elapsed time before the clamp below, so it can exceed the
            // duration.
            current.time = currentInterval.TotalSeconds;
            // The tick that pushes the elapsed time past the duration eases and applies the values
            // at the full duration, then raises Completed at the end of this method.
            bool completing = currentInterval > timeframe;
            // The comparison is strict, so a tick landing exactly on the duration applies values
            // without completing, and the next tick completes. The clamp makes the last call ease
            // at time equal to duration.
            if (completing)
                currentInterval = timeframe;
            // The Equations class wants values in seconds, so we'll convert this to a double
            double time = currentInterval.TotalMilliseconds / 1000;
            // With 0.5 s elapsed, a 2 s duration, start 100 and end 300, func receives (0.5, 100,
            // 200, 2).
            double duration = timeframe.TotalMilliseconds / 1000;

            /*
             * Special handling of these properties - must be in Silverlight dependency properties to run animations.
             */
            if (end.LeftProperty > double.MinValue)
            {
                // Each block runs only when the end value is above its type's MinValue, so
                // properties left at MinValue are never touched.
                current.LeftProperty = func(time, start.LeftProperty, end.LeftProperty - start.LeftProperty, duration);
                _feTarget.SetValue(Canvas.LeftProperty, current.LeftProperty);
            }
            if (end.TopProperty > double.MinValue)
            {
                current.TopProperty = func(time, start.TopProperty, end.TopProperty - start.TopProperty, duration);
                _feTarget.SetValue(Canvas.TopProperty, current.TopProperty);
            }
            if (end.Width > double.MinValue)
            {
                current.Width = func(time, start.Width, end.Width - start.Width, duration);
                _feTarget.Width = current.Width;
            }
            if (end.Height > double.MinValue)
            {
                current.Height = func(time, start.Height, end.Height - start.Height, duration);
                _feTarget.Height = current.Height;
            }

            /*
             * These are all properties of the applied Transforms, which means they do not need to be dependency properties.  They are only properly calculated if the desired 
             * transform has already been applied, which is why they are handled in separate if statements.
             */
            if (end.X > double.MinValue)
            {
                current.X = func(time, start.X, end.X - start.X, duration);
                SetTargetTranslate(_feTarget, "X", current.X);
            }
            if (end.Y > double.MinValue)
            {
                current.Y = func(time, start.Y, end.Y - start.Y, duration);
                SetTargetTranslate(_feTarget, "Y", current.Y);
            }
            if (end.ScaleX > double.MinValue)
            {
                current.ScaleX = func(time, start.ScaleX, end.ScaleX - start.ScaleX, duration);
                SetTargetScale(_feTarget, "ScaleX", current.ScaleX);
            }
            if (end.ScaleY > double.MinValue)
            {
                current.ScaleY = func(time, start.ScaleY, end.ScaleY - start.ScaleY, duration);
                SetTargetScale(_feTarget, "ScaleY", current.ScaleY);
            }
            if (end.SkewAngleX > double.MinValue)
            {
                current.SkewAngleX = func(time, start.SkewAngleX, end.SkewAngleX - start.SkewAngleX, duration);
                SetTargetSkew(_feTarget, "AngleX", current.SkewAngleX);
            }
            if (end.SkewAngleY > double.MinValue)
            {
                current.SkewAngleY = func(time, start.SkewAngleY, end.SkewAngleY - start.SkewAngleY, duration);
                SetTargetSkew(_feTarget, "AngleY", current.SkewAngleY);
            }
            if (end.RotateAngle > double.MinValue)
            {
                current.RotateAngle = func(time, start.RotateAngle, end.RotateAngle - start.RotateAngle, duration);
                SetTargetRotate(_feTarget, "RotateAngle", current.RotateAngle);
            }

            /*
             * These properties do not have dependency properties or Transform counterparts.  
             */
            if (end.Opacity > double.MinValue)
            {
                current.Opacity = func(time, start.Opacity, end.Opacity - start.Opacity, duration);
                _feTarget.Opacity = current.Opacity;
            }
            if (end.ZIndex > int.MinValue)
            {
                // The eased value is cast to int, which truncates toward zero, so 2.7 becomes 2.
                current.ZIndex = (int)func(time, start.ZIndex, end.ZIndex - start.ZIndex, duration);
                SetTargetZIndex(_feTarget, current.ZIndex);
            }

            /*
             * These do not affect the object which the tween is on; instead, they are parameters for the onUpdate function
             */
            if (end.DoubleArray != null && end.DoubleArray.Length > 0)
            {
                // A fresh argument array replaces any onUpdateParams given at construction, with
                // one eased number per slot.
                _onUpdateParams = new object[end.DoubleArray.Length];
                for (int i = 0; i < end.DoubleArray.Length; i++)
                {
                    current.DoubleArray[i] = func(time, start.DoubleArray[i], end.DoubleArray[i] - start.DoubleArray[i], duration);
                    _onUpdateParams[i] = current.DoubleArray[i];
                }
            }
            // The array, single-value and point blocks run in this order and each replaces
            // _onUpdateParams, so when several are set the last one decides what onUpdate
            // receives.
            if (end.DoubleValue > double.MinValue)
            {
                _onUpdateParams = new object[1];
                current.DoubleValue = func(time, start.DoubleValue, end.DoubleValue - start.DoubleValue, duration);
                _onUpdateParams[0] = current.DoubleValue;
            }
            if (end.Point.X > double.MinValue)
            {
                _onUpdateParams = new object[1];
                // Y is eased even though only X was checked against MinValue.
                current.Point.X = func(time, start.Point.X, end.Point.X - start.Point.X, duration);
                current.Point.Y = func(time, start.Point.Y, end.Point.Y - start.Point.Y, duration);
                _onUpdateParams[0] = current.Point;
            }

            // Fire onUpdate event, if it exists
            if (_onUpdate != null)
            {
                // With no arguments at all, onUpdate receives the current parameters. Once stored,
                // this array is no longer null, so later ticks reuse it.
                if (_onUpdateParams == null)
                {
                    _onUpdateParams = new object[1];
                    _onUpdateParams[0] = current;
                }
                _onUpdate(_onUpdateParams);
            }
            // Completed is raised only after the final values and onUpdate have been applied, so
            // handlers see the finished state.
            if (completing)
                OnCompleted(EventArgs.Empty);
        }

        /// <summary>
        /// Overridable hook that raises Completed only when a handler is attached.
        /// </summary>
        protected virtual void OnCompleted(EventArgs e)
        {
            if (Completed != null)
                Completed(this, e);
        }

        #region Apply Transform and Dependency Property Changes

        private void SetTargetTranslate(FrameworkElement target, string property, double value)
        {
            // The cast assumes the target already carries a TranslateTransform that FindTransform
            // can locate by its type name.
            TranslateTransform tt = (TranslateTransform)current.FindTransform(target, "TranslateTransform");
            // Property names other than X and Y are ignored.
            switch (property)
            {
                case "X": tt.X = value; break;
                case "Y": tt.Y = value; break;
            }
        }

        private void SetTargetScale(FrameworkElement target, string property, double value)
        {
            ScaleTransform st = (ScaleTransform)current.FindTransform(target, "ScaleTransform");
            switch (property)
            {
                case "ScaleX": st.ScaleX = value; break;
                case "ScaleY": st.ScaleY = value; break;
            }
        }

        private void SetTargetSkew(FrameworkElement target, string property, double value)
        {
            SkewTransform st = (SkewTransform)current.FindTransform(target, "SkewTransform");
            switch (property)
            {
                case "AngleX": st.AngleX = value; break;
                case "AngleY": st.AngleY = value; break;
            }
        }

        private void SetTargetRotate(FrameworkElement target, string property, double value)
        {
            RotateTransform rt = (RotateTransform)current.FindTransform(target, "RotateTransform");
            // Only the angle is set; the property argument is not read.
            rt.Angle = value;
        }

        private void SetTargetZIndex(FrameworkElement target, int value)
        {
            // ZIndex is an attached Canvas property, so it is set through SetValue rather than
            // through a member of the element.
            target.SetValue(Canvas.ZIndexProperty, value);
        }
        #endregion
    }
    /// <summary>
    /// Callback type for onStart, onUpdate and onComplete, which receives the stored object arrays
    /// as its arguments.
    /// </summary>
    public delegate void TweenEvent(params object[] args);
    /// <summary>
    /// Each member's name is used as a method name on Equations, so a new member needs a method
    /// with the same name there.
    /// </summary>
    public enum TransitionType
    {
        easeNone,
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeOutInQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeOutInCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeOutInQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeOutInQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeOutInSine,
        easeInCirc, easeOutCirc, easeInOutCirc,
        easeOutInCirc,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeOutInExpo,
        easeInElastic, easeOutElastic, easeInOutElastic,
        easeOutInElastic,
        easeInBack, easeOutBack, easeInOutBack,
        easeOutInBack,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeOutInBounce
    };
}
