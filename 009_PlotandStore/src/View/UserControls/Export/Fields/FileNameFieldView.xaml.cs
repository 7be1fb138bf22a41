/*
 * Code-behind for a file name field that only loads its markup; its display and input behavior
 * comes from the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.Properties;

namespace Plot_and_Store.View.UserControls.Export.Fields
{
    /// <summary>
    /// Interaction logic for FileNameFieldView.xaml
    /// </summary>
    public partial class FileNameFieldView : UserControl
    {
        public FileNameFieldView()
        {
            InitializeComponent();
        }
    }
}
