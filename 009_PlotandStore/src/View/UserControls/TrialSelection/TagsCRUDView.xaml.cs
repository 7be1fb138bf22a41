/*
 * Pushes the tags grid's current multi-selection into the view model whenever the selection
 * changes.
 */
using System.Linq;
using System.Windows.Controls;
using Plot_and_Store.Model.Tags;
using Plot_and_Store.ViewModel.TrialSelection;

namespace Plot_and_Store.View.UserControls.TrialSelection;

public partial class TagsCRUDView : UserControl
{
    public TagsCRUDView()
    {
        InitializeComponent();
    }

    private void TagsTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is null)
        {
            return;
        }
        
        var tagsTable = (DataGrid)sender;
        var viewModel = (TagsCRUDViewModel)DataContext;
        // Replaces the whole array each time, so deselecting everything yields an empty array;
        // every selected item must be a TagDto and the DataContext a TagsCRUDViewModel.
        viewModel.SelectedTags = tagsTable.SelectedItems.Cast<TagDto>().ToArray();
    }
}
