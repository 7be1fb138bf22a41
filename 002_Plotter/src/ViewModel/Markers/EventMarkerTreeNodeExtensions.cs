/*
 * Flattens a node's subtree lazily: direct children first, then each child's descendants
 * recursively, without the node itself.
 */
using System.Collections.Generic;
using System.Linq;

namespace Plotter.ViewModel.Markers
{
    public static class EventMarkerTreeNodeExtensions
    {
        public static IEnumerable<EventMarkerTreeNode> GetAllChildren(this EventMarkerTreeNode node)
        {
            return node.Children.Concat(node.Children.SelectMany(child => child.GetAllChildren()));
        }
    }
}
