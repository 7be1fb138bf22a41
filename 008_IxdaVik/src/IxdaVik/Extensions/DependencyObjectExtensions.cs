using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IxdaVik.Extensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Walks up visual parents for Visual or Visual3D objects and logical parents otherwise,
        /// and returns the nearest ancestor of type T. Null if none is found.
        /// </summary>
        public static T FindLogicalParent<T>(this DependencyObject child) where T : FrameworkElement
        {
            //get parent item
            DependencyObject parentObject = 
                (child is Visual || child is Visual3D)
                ? VisualTreeHelper.GetParent(child)
                : LogicalTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            if (parentObject is T parent)
            {
                return parent;
            }
            else
            {
                return parentObject.FindLogicalParent<T>();
            }
        }
    }
}
