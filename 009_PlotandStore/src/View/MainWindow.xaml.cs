/*
 * Main application window: the constructor sets the title and view model, and the first Loaded
 * event notifies the view model and maximizes the window.
 */
using System.Windows;
using System.Windows.Controls;
using Evrelix.WpfToolkit.Resources;
using Plot_and_Store.Utility;
using Plot_and_Store.ViewModel;

namespace Plot_and_Store.View
{
    public partial class MainWindow : CustomWindow
    {
        private bool _isMaximized = true;

        internal MainWindow(MainWindowViewModel context)
        {
            WindowTitle = "Trigno Discover - " + ApplicationConstants.DisplayAppVersion;
            
            Loaded += OnMainWindowLoaded;

            // Assigned before InitializeComponent so bindings in the XAML find the view model when
            // they are first created.
            DataContext = context;

            //allows some tooltips to stay on the screen until clicked away.
            ToolTipService.ShowDurationProperty.OverrideMetadata(
                typeof(DependencyObject), new FrameworkPropertyMetadata(int.MaxValue));
            
            InitializeComponent();
        }
        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribed first because Loaded can fire again when the window is reloaded, and
            // this work must run only once.
            Loaded -= OnMainWindowLoaded;
            
            (this.DataContext as MainWindowViewModel).OnWindowLoaded();

            WindowState = WindowState.Maximized;
        }
    }
}
