/*
 * Chooses the edit-menu template for a marker menu item from the node type of its tree node, with
 * marker, pair and group each mapped to a template property.
 */
using System.Windows;
using System.Windows.Controls;
using Plotter.ViewModel.Markers;
using Plotter.ViewModel.Markers.Menus;

namespace Plotter.View.TemplateSelectors
{
    public class EditMarkerTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MarkerTemplate { get; set; }
        public DataTemplate PairTemplate { get; set; }
        public DataTemplate GroupTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not marker menu view models get no template.
            var viewModel = item as MarkerMenuViewModelBase;

            if (viewModel == null) 
                return null;

            // A null TreeNode makes the switch input null, which only the discard arm matches, so
            // it yields no template, as do unlisted node types.
            return viewModel.TreeNode?.NodeType switch
            {
                NodeType.Marker => MarkerTemplate,
                NodeType.Pair => PairTemplate,
                NodeType.Group => GroupTemplate,
                _ => null
            };
        }
    }

}
