/*
 * Picks the template for a grid tree cell from the node type of the EventMarkerTreeNode behind its
 * row: marker, pair or group.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Plotter.ViewModel.Markers;

namespace Plotter.View.TemplateSelectors
{
    public class EventMarkerTreeViewItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EventMarkerTemplate { get; set; }
        public DataTemplate PairTemplate { get; set; }
        public DataTemplate GroupTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not grid cells get null, as do node types other than the three
            // listed.
            if (item is EditGridCellData cellData)
            {
                return (cellData.Row as EventMarkerTreeNode).NodeType switch
                {
                    NodeType.Marker => EventMarkerTemplate,
                    NodeType.Pair => PairTemplate,
                    NodeType.Group => GroupTemplate,
                    _ => null
                };
            }

            return null;
        }
    }
}
