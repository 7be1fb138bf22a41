/*
 * Code-behind for a WPF overlay control whose constructor only builds the content declared in its
 * markup.
 */
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.OverlayContent
{
    /// <summary>
    /// Interaction logic for SettingsOverlayView.xaml
    /// </summary>
    public partial class SettingsOverlayView
    {
        public SettingsOverlayView()
        {
            InitializeComponent();
        }
    }
}
