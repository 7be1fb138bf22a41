/*
 * Confirmation view for deleting an item, which moves keyboard focus to its delete button once the
 * control has loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent;
/// <summary>
/// Interaction logic for DeleteItemView.xaml
/// </summary>
public partial class DeleteItemView : UserControl
{
    //--------------------------------Methods--------------------------------

    public DeleteItemView()
    {
        Loaded += OnLoaded;
        InitializeComponent();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Done on Loaded rather than in the constructor because focus can only move to an element
        // that is already in a live tree.
        _deleteButton.Focus();
    }
}
