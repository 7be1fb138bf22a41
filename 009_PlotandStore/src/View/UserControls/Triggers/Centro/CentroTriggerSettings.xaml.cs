/*
 * Settings view whose button click asks the CentroTriggerConfigViewModel in its DataContext to
 * save changes.
 */
using System.Windows.Controls;
using System.Windows;
using Plot_and_Store.ViewModel.Triggers.Centro;

namespace Plot_and_Store.View.UserControls.Triggers.Centro;

public partial class CentroTriggerSettings : UserControl
{
    public CentroTriggerSettings()
    {
        InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        GetDataContext().SaveChanges();
    }

    /// <summary>
    /// Returns null when the DataContext is not a CentroTriggerConfigViewModel.
    /// </summary>
    private CentroTriggerConfigViewModel? GetDataContext()
    {
        return DataContext as CentroTriggerConfigViewModel;
    }
}
