using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls
{
    /// <summary>
    /// Interaction logic for ErrorMessageBox.xaml
    /// </summary>
    public partial class ErrorMessageBox : UserControl
    {
        public ErrorMessageBox()
        {
            // The message shown comes from the data context.
            InitializeComponent();
        }
    }
}
