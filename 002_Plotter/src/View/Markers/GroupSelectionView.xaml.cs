using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Plotter.ViewModel.Markers;

namespace Plotter.View.Markers;

/// <summary>
/// Interaction logic for GroupSelectionView.xaml
/// </summary>
public partial class GroupSelectionView : UserControl
{
    /// <summary>
    /// Creates an instance of <see cref="GroupSelectionView"/>
    /// </summary>
    public GroupSelectionView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Forwards the clicked item's data object, not the ListViewItem, to the view model's
    /// existing-group command. Nothing happens if the DataContext is not a
    /// GroupSelectionBaseViewModel.
    /// </summary>
    private void GroupItemClick(object? sender, MouseButtonEventArgs e)
    {
        if (sender is ListViewItem item)
        {
            var viewModel = DataContext as GroupSelectionBaseViewModel;
            viewModel?.ExistingGroupCommand.Execute(item.DataContext);
        }
    }
}
