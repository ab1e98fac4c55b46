using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace agTweener
{
    /// <summary>
    /// The values of a tween: its end values when passed to Tweener, the start and current values
    /// inside TweenListItem. Unset values hold double.MinValue (int.MinValue for ZIndex, a Point of
    /// double.MinValue, a null DoubleArray) and are not tweened.
    /// </summary>
    public class TweenParameter
    {
        // Duration and delay in seconds
        public double time;
        public double delay;
        public TransitionType transition;

        public double LeftProperty = double.MinValue, TopProperty = double.MinValue;
        public double Width = double.MinValue, Height = double.MinValue;
        public double X = double.MinValue, Y = double.MinValue;
        public double ScaleX = double.MinValue, ScaleY = double.MinValue;
        public double SkewAngleX = double.MinValue, SkewAngleY = double.MinValue;
        public double RotateAngle = double.MinValue;
        public double Opacity = double.MinValue;
        public int ZIndex = int.MinValue;

        // Values handed to onUpdate only
        public double DoubleValue = double.MinValue;
        public double[] DoubleArray;
        public Point Point = new Point(double.MinValue, double.MinValue);

        /// <summary>
        /// Reads the element's current values. Auto (NaN) left, top, width and height read as the
        /// place and size the element has; a transform it lacks reads as its identity values.
        /// </summary>
        public void Init(FrameworkElement fe)
        {
            LeftProperty = Auto(Canvas.GetLeft(fe), 0);
            TopProperty = Auto(Canvas.GetTop(fe), 0);
            Width = Auto(fe.Width, fe.ActualWidth);
            Height = Auto(fe.Height, fe.ActualHeight);
            Opacity = fe.Opacity;
            ZIndex = Canvas.GetZIndex(fe);

            TranslateTransform tt = Find(fe.RenderTransform, "TranslateTransform") as TranslateTransform ?? new TranslateTransform();
            X = tt.X;
            Y = tt.Y;
            ScaleTransform st = Find(fe.RenderTransform, "ScaleTransform") as ScaleTransform ?? new ScaleTransform();
            ScaleX = st.ScaleX;
            ScaleY = st.ScaleY;
            SkewTransform sk = Find(fe.RenderTransform, "SkewTransform") as SkewTransform ?? new SkewTransform();
            SkewAngleX = sk.AngleX;
            SkewAngleY = sk.AngleY;
            RotateTransform rt = Find(fe.RenderTransform, "RotateTransform") as RotateTransform ?? new RotateTransform();
            RotateAngle = rt.Angle;
        }

        /// <summary>
        /// The element's transform of the named type (e.g. "ScaleTransform"). One it lacks is added
        /// to its render transform, which becomes a TransformGroup holding what was there before.
        /// </summary>
        public Transform FindTransform(FrameworkElement fe, string typeName)
        {
            Transform found = Find(fe.RenderTransform, typeName);
            if (found != null)
                return found;

            TransformGroup group = fe.RenderTransform as TransformGroup;
            if (group == null)
            {
                // The old transform leaves the element before it joins the group.
                Transform old = fe.RenderTransform;
                group = new TransformGroup();
                fe.RenderTransform = group;
                if (old != null)
                    group.Children.Add(old);
            }
            switch (typeName)
            {
                case "TranslateTransform": found = new TranslateTransform(); break;
                case "ScaleTransform": found = new ScaleTransform(); break;
                case "SkewTransform": found = new SkewTransform(); break;
                case "RotateTransform": found = new RotateTransform(); break;
            }
            group.Children.Add(found);
            return found;
        }

        private static Transform Find(Transform transform, string typeName)
        {
            if (transform != null && transform.GetType().Name == typeName)
                return transform;
            TransformGroup group = transform as TransformGroup;
            if (group != null)
                foreach (Transform child in group.Children)
                    if (child.GetType().Name == typeName)
                        return child;
            return null;
        }

        private static double Auto(double value, double actual)
        {
            return double.IsNaN(value) ? actual : value;
        }
    }
}
