/*
 * Check boxes pick the key used to sort markers. A click stores the box's checked state in
 * SortMode and maps its name to SortType, then raises sortChanged, and checking any box unchecks
 * its siblings so at most one stays checked.
 */
using System.Windows;
using System.Windows.Controls;

using Plotter.Enums;

using Plotter.ViewModel.Markers;

namespace Plotter.View.Markers;

/// <summary>
/// Interaction logic for MarkerSortMenu.xaml
/// </summary>
public partial class MarkerSortMenu : UserControl
{
    /// <summary>
    /// Creates an instance of <see cref="MarkerSortMenu"/>
    /// </summary>
    public MarkerSortMenu()
    {
        this.InitializeComponent();

    }
    private void CheckBoxClicked(object sender, RoutedEventArgs e)
    {
        // Both casts throw if the sender is not a CheckBox bound to the sort view model.
        var button = (CheckBox)sender;
        var viewModel = (MarkerSearchFilterSortViewModel)button.DataContext;

        viewModel.SortMode = button.IsChecked;
        // A box with any other name leaves SortType as it was.
        switch (button.Name)
        {
            case nameof(nameCheckBox):
                viewModel.SortType = MarkerSortType.Name;
                break;

            case nameof(timeCheckBox):
                viewModel.SortType = MarkerSortType.TimeStamp;
                break;

            case nameof(hierarchyCheckBox):
                viewModel.SortType = MarkerSortType.Hierarchy;
                break;
        }

        // If no handler is attached, nothing runs.
        viewModel.sortChanged?.Invoke();
    }

    private void CheckBoxChecked(object sender, RoutedEventArgs e)
    {
        // Only CheckBox children other than the sender are cleared.
        foreach (var child in this.checkBoxContainer.Children)
        {
            if (child is CheckBox && child != sender)
            {
                (child as CheckBox).IsChecked = false;
            }   
        }
    }
}
