/*
 * Extension methods that set an element's Grid and Canvas attached properties and its explicit
 * Width and Height, so layout code can place or size an element in one call.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    /// <summary>
    /// Placing and sizing of elements in code: grid cell, canvas position, width and height.
    /// </summary>
    public static class ElementExtensions
    {
        public static void SetGrid(this FrameworkElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
        }

        /// <summary>
        /// The row and column are set through SetGrid first, then the span, which counts columns
        /// starting from that column.
        /// </summary>
        public static void SetGridColumnSpan(this FrameworkElement element, int row, int column, int span)
        {
            element.SetGrid(row, column);
            Grid.SetColumnSpan(element, span);
        }

        /// <summary>
        /// An element whose Canvas.Left and Canvas.Top were never set reads as (0,0), since both
        /// default to 0.
        /// </summary>
        public static Point GetPoint(this FrameworkElement element)
        {
            return new Point(Canvas.GetLeft(element), Canvas.GetTop(element));
        }

        public static void SetPoint(this FrameworkElement element, Point point)
        {
            Canvas.SetLeft(element, point.X);
            Canvas.SetTop(element, point.Y);
        }

        /// <summary>
        /// This reads the requested Width and Height, not ActualWidth and ActualHeight, so it gives
        /// what was set and not the laid-out size.
        /// </summary>
        public static Size GetSize(this FrameworkElement element)
        {
            return new Size(element.Width, element.Height);
        }

        public static void SetSize(this FrameworkElement element, Size size)
        {
            element.Width = size.Width;
            element.Height = size.Height;
        }
    }
}
