/*
 * Code-behind for a user control that only loads its markup, so its layout and bindings all live
 * in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.Export.Fields
{
    /// <summary>
    /// Interaction logic for DirectoryPathFieldView.xaml
    /// </summary>
    public partial class DirectoryPathFieldView : UserControl
    {
        public DirectoryPathFieldView()
        {
            InitializeComponent();
        }
    }
}
