/*
 * Code-behind that only loads the markup; the imported namespaces are not used by the code shown
 * here.
 */
using BrariRel.ViewModel.Calibrations;
using System.Windows;
using System.Windows.Controls;

namespace BrariRel.View.UserControls.Calibrations
{
    public partial class CalibrationView : UserControl
    {
        #region Constructors

        public CalibrationView()
        {
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
