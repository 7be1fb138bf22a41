/*
 * Code-behind for a file type selector that only loads its markup, so all of its behavior is
 * defined in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Export.Fields
{
    /// <summary>
    /// Interaction logic for FileTypeSelectorView.xaml
    /// </summary>
    public partial class FileTypeSelectorView : UserControl
    {
        public FileTypeSelectorView()
        {
            InitializeComponent();
        }
    }
}
