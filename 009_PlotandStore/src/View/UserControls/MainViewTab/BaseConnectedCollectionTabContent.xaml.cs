/*
 * Code-behind for a WPF user control whose constructor builds its XAML-defined content by calling
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for BaseConnectedCollectionTabContent.xaml
    /// </summary>
    public partial class BaseConnectedCollectionTabContent : UserControl
    {
        /// <summary>
        /// InitializeComponent must run before any named element of the control is used.
        /// </summary>
        public BaseConnectedCollectionTabContent()
        {
            InitializeComponent();
        }

        private void TrialSettingsView_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
