/*
 * Loads the dialog's XAML; its texts come from the DataContext its creator assigns.
 */
using System.Windows;
using Plot_and_Store.ViewModel;

namespace Plot_and_Store.View
{
    public partial class GenericErrorDialog : Window
    {
        public GenericErrorDialog()
        {
            InitializeComponent();
        }
    }
}
