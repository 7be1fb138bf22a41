/*
 * Walks up the visual tree and returns the nearest ancestor of type T, the element itself if it
 * matches, or null.
 */
using System.Windows;
using System.Windows.Media;

namespace Evrelix.WpfToolkit.Resources;

public static class WpfHelper
{
    public static T? GetTopLevelParent<T>(DependencyObject sender)
    where T : DependencyObject
    {
        DependencyObject? parent = sender;

        while (parent != null && parent is not T)
        {
            parent = VisualTreeHelper.GetParent(parent);
        }

        return parent as T;
    }
}
