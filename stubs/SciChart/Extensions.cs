// Stand-in for the SciChart chart library (not served here): the extension methods the plotter calls
// from SciChart.Core.Extensions and SciChart.Charting.Common.Extensions.
namespace SciChart.Core.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public static class ComparableExtensions
    {
        public static double ToDouble(this IComparable comparable) => Convert.ToDouble(comparable, CultureInfo.InvariantCulture);
    }

    public static class StringExtensions
    {
        public static double ToDouble(this string value) => double.Parse(value, CultureInfo.CurrentCulture);

        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);
    }

    public static class DoubleExtensions
    {
        public static bool IsNaN(this double value) => double.IsNaN(value);
    }

    public static class EnumerableExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> items) => !items.Any();
    }
}

namespace SciChart.Charting.Common.Extensions
{
    using System.Windows;
    using System.Windows.Media;

    public static class VisualTreeExtensions
    {
        /// <summary>The first descendant of the given type, depth first, or null.</summary>
        public static T FindVisualChild<T>(this DependencyObject element) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T found)
                    return found;
                var descendant = child.FindVisualChild<T>();
                if (descendant != null)
                    return descendant;
            }
            return null;
        }
    }
}
