using Plotter.ViewModel.Markers;
using System.Windows.Controls;

namespace Plotter.View.Markers.EditMarker
{
    /// <summary>
    /// Interaction logic for EditGroupView.xaml
    /// </summary>
    public partial class EditGroupView : UserControl
    {
        /// <summary>
        /// Creates an instance of <see cref="EditGroupView"/>
        /// </summary>
        public EditGroupView()
        {
            // Code-behind only loads the XAML. Editing is handled through bindings to the
            // DataContext.
            InitializeComponent();
        }
    }
}
