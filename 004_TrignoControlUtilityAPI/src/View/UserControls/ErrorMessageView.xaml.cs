/*
 * Code-behind for the error message view, which only loads its XAML.
 */
using System.Windows.Controls;

namespace TrignoControlUtility_API.View.UserControls
{
    public partial class ErrorMessageView : UserControl
    {
        public ErrorMessageView()
        {
            InitializeComponent();
        }
    }
}
