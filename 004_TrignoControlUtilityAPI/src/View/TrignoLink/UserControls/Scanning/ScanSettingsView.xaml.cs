/*
 * Dialog window for scan settings. It takes its view model through the constructor and closes when
 * the view model raises CloseRequested.
 */
using System;
using System.Windows;
using TrignoControlUtility_API.ViewModel.TrignoLink.Scanning;

namespace TrignoControlUtility_API.View.TrignoLink.UserControls.Scanning
{
    /// <summary>
    /// Interaction logic for ScanSettingsView.xaml
    /// </summary>
    public partial class ScanSettingsView : Window
    {
        internal ScanSettingsView(ScanSettingsViewModel viewModel)
        {
            // The DataContext is set before InitializeComponent, so bindings resolve against the
            // view model as the XAML loads.
            DataContext = viewModel;
            InitializeComponent();
            // Lets the view model close the window without holding a reference to it.
            viewModel.CloseRequested += ViewModel_CloseRequested;
        }

        private void ViewModel_CloseRequested(object? sender, EventArgs e)
        {
            Close();
        }
    }
}
