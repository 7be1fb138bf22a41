using EldaDex.Plotter.ViewModel;
using System.ComponentModel;
using System.Windows;

namespace EldaDex.Plotter.View
{
    /// <summary>
    /// Interaction logic for MasterBridgeEventMarkersWindow.xaml: the popped-out pane, hosting the view model's view.
    /// </summary>
    public partial class MasterBridgeEventMarkersWindow : Window
    {
        public MasterBridgeEventMarkersWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing from the title bar goes through the view model, which releases the view (Content
        /// becomes null) and closes the window again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (Content is null) return;

            e.Cancel = true;
            Dispatcher.BeginInvoke(() => ((MasterBridgeEventMarkersViewModel)DataContext).CloseWindowCommand.Execute(null));
        }
    }
}
