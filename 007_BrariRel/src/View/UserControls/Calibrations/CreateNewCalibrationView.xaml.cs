/*
 * Code-behind that only calls InitializeComponent; the view's content and bindings live in its
 * XAML.
 */
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Calibrations
{
    public partial class CreateNewCalibrationView : UserControl
    {
        #region Constructors

        public CreateNewCalibrationView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
